/*
 * Activity for managing the user's phone number, with add, edit and confirm image buttons whose
 * pictures are chosen by the "idIdioma" extra. Each tap re-reads storage through
 * telefonoConfirmado and numeroTelefono, which set the telConfirmado and telExiste fields. The
 * handler then branches on those flags to open ConfiguracionTelefonoAgregar,
 * ConfiguracionTelefonoEditar or ConfiguracionTelefonoConToken, or to show an alert. Both helpers
 * turn any failure into false, so a storage error looks the same as no phone or an unconfirmed
 * one.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using DormeVel.Servicios.Configuracion;
using DormeVel.Modelo.Configuracion;
using ZXing.Net.Mobile.Android;
using System;

using Android.Content.Res;
using ZXing.Mobile;
using AndroidX.AppCompat.App;
using Android.Graphics;

namespace DormeVel.Droid.Controllers
{
	[Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ConfiguracionTelefono : AppCompatActivity
	{
		/// <summary>
		/// Set by telefonoConfirmado from TelefonoConf.esConfirmado; false on any exception.
		/// </summary>
		bool telConfirmado;
		/// <summary>
		/// Set by numeroTelefono: true only when the stored phone has a non-empty NoTelefono.
		/// </summary>
		bool telExiste;
		int idIdioma;

		/// <summary>
		/// Last navigation intent, overwritten by each of the three navigation methods.
		/// </summary>
		Intent intent;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Destruye los objetos en memoria cuando se mata la activity
            GC.Collect();
        }
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Title = DormeVel.ResX.RecursosApp.GestionTelefonos;
			base.OnCreate(savedInstanceState);
			// Create your application here
			SetContentView(Resource.Layout.ConfiguracionTelefono);
			var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
			toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
			toolbar.SetBackgroundColor(Color.White);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			// A missing extra gives 0, which the switch below handles like 1.
			idIdioma = Intent.GetIntExtra("idIdioma", 0);
			var btn_tel_agregar = (ImageButton)FindViewById(Resource.Id.ibtn_tel_agregar);
			var btn_tel_editar = (ImageButton)FindViewById(Resource.Id.ibtn_tel_editar);
			var btn_tel_confirmar = (ImageButton)FindViewById(Resource.Id.ibtn_tel_confirmar);
			var ayuda = (TextView)FindViewById(Resource.Id.tv_ayudar);


			ayuda.Text = ResX.RecursosApp.ConfiguracionTelefonoAyuda;

			// 0 and 1 pick the Spanish pictures, 2 English, 3 Portuguese, 4 German, and other ids
			// set none. The add button is decoded with 200 by 200, edit and confirm with 200 by
			// 100.
			switch (idIdioma)
			{
				case 0:
				case 1:
					// Es-Mx
					// Botones de idioma Español
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelAgregarBtn, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelEditarBtn, 200, 100));
					btn_tel_confirmar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelConfirmarBtn, 200, 100));
					break;
				case 2:
					// En-US
					// Botones de idioma Ingles
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelAgregarBtnEng, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelEditarBtnEng, 200, 100));
					btn_tel_confirmar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelConfirmarBtnEng, 200, 100));
					break;
				case 3:
					// Pt-BR
					// Botoes de idioma Portugues Brasil
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelAgregarBtnPor, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelEditarBtnPor, 200, 100));
					btn_tel_confirmar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelConfirmarBtnPor, 200, 100));
					break;
				case 4:
					// De-DE
					// Botoes de idioma Aleman
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelAgregarBtnGer, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelEditarBtnGer, 200, 100));
					btn_tel_confirmar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionTelConfirmarBtnGer, 200, 100));
					break;
			}

			// Both flags are refreshed before the check. The add screen opens only when the phone
			// is neither confirmed nor stored. For example, a stored but unconfirmed phone
			// (telExiste true) already shows the phone-exists alert.
			btn_tel_agregar.Click += delegate
			{
				//Deberia de preguntar si el usuario ya tiene un telefono dado de alta
				this.telefonoConfirmado();
				this.numeroTelefono();

				if (!telConfirmado & !telExiste) //Aun no se ha mandado el codigo de activacion
				{
					this.TelAgregar();
				}
				else
				{
					new Alert().Aviso(ResX.RecursosApp.MensajeExisteTelefono, this).Show();
				}
			};

			// Editing needs only a stored number, whether or not it is confirmed.
			btn_tel_editar.Click += delegate
			{
				this.numeroTelefono();
				if (!telExiste)
				{
					new Alert().Aviso(ResX.RecursosApp.MensajeNoExisteTelefono, this).Show();
				}
				else
				{
					this.TelEditar();
				}
			};

			// Three outcomes. Stored and unconfirmed opens the token screen; stored and confirmed
			// shows the already-confirmed alert. No stored number shows the no-phone alert, even
			// if esConfirmado returned true.
			btn_tel_confirmar.Click += delegate
			{
				this.telefonoConfirmado();
				this.numeroTelefono();

				if (!telConfirmado & telExiste)
				{
					this.TelToken();
				}
				else if (telConfirmado & telExiste)
				{
					new Alert().Aviso(ResX.RecursosApp.MensajeTelefonoYaConfirmado, this).Show();
				}
				else
				{
					new Alert().Aviso(ResX.RecursosApp.MensajeNoExisteTelefono, this).Show();
				}
			};

		}

		/// <summary>
		/// Builds a TelefonoConf on the documents folder on each call. Both catch blocks log and
		/// fall back to false.
		/// </summary>
		private void telefonoConfirmado()
		{
			try
			{
				ITelefonoConf telefonoConf = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
				telConfirmado = telefonoConf.esConfirmado();
			}
			catch (DormeVel.Exceptions.ServiceException e)
			{
				Console.WriteLine("Error Service: " + e.Message);
				telConfirmado = false;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error Generico: " + e.Message);
				telConfirmado = false;
			}
		}

		private void TelAgregar()
		{
			intent = new Intent(this, typeof(ConfiguracionTelefonoAgregar));
			StartActivity(intent);
		}

		private void TelEditar()
		{
			intent = new Intent(this, typeof(ConfiguracionTelefonoEditar));
			StartActivity(intent);
		}

		private void TelToken()
		{
			intent = new Intent(this, typeof(ConfiguracionTelefonoConToken));
			StartActivity(intent);
		}

		private void numeroTelefono()
		{
			try
			{
				string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				TelefonoConf telefonoConf = new TelefonoConf(path);
				DB.Entities.Telefono user = telefonoConf.obtener_telefono();
				// If obtener_telefono returns null, reading NoTelefono throws
				// NullReferenceException. The generic catch turns that into telExiste false, the
				// same as an empty number.
				if (!string.IsNullOrEmpty(user.NoTelefono))
				{
					telExiste = true;
				}
				else
				{
					telExiste = false;
				}
			}
			catch (DormeVel.Exceptions.ServiceException e)
			{
				Console.WriteLine("Error Service: " + e.Message);
				telExiste = false;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error Generico: " + e.Message);
				telExiste = false;
			}
		}

		/// <summary>
		/// Eventos para los Botones del menu Toolbar
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
