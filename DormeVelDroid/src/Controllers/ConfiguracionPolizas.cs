/*
 * Activity for managing insurance policies: add, edit and delete image buttons plus a toolbar add
 * item, with pictures chosen by the "idIdioma" extra. Adding opens ConfiguracionPolizaAgregar
 * directly. Editing and deleting first read the stored policies through PolizaConf. With at least
 * one policy they open PolizaSeleccionarReload with an action string and the list as JSON;
 * otherwise they show a no-policies alert. The toolbar add item and the add button call the same
 * method.
 */
using System;
using System.Collections.Generic;

using AndroidX.AppCompat.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using Newtonsoft.Json;

using DormeVel.Modelo.Configuracion;
using DormeVel.Servicios.Configuracion;
using Android.Graphics;

namespace DormeVel.Droid.Controllers
{
	[Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ConfiguracionPolizas : AppCompatActivity
	{
		/// <summary>
		/// Language id from the launching intent; 0 when the extra is absent.
		/// </summary>
		int idIdioma;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Destruye los objetos en memoria cuando se mata la activity
            GC.Collect();
        }
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Title = DormeVel.ResX.RecursosApp.Polizas;
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.ConfiguracionPolizas);
			// Styles the toolbar and makes it the action bar. The home-as-up arrow enabled here is
			// handled in OnOptionsItemSelected.
			var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
			toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
			toolbar.SetBackgroundColor(Color.White);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			idIdioma = Intent.GetIntExtra("idIdioma", 0);

			var btn_poliza_agregar = (ImageButton)FindViewById(Resource.Id.ibtn_poliza_agregar);
			var btn_poliza_editar = (ImageButton)FindViewById(Resource.Id.ibtn_poliza_editar);
			var btn_poliza_eliminar = (ImageButton)FindViewById(Resource.Id.ibtn_poliza_eliminar);

			// Cases 0 and 1 share the Spanish pictures, 2 to 4 pick English, Portuguese and
			// German, and other ids set no picture. The add button is decoded with 200 by 200, the
			// others with 200 by 100.
			switch (idIdioma)
			{
				case 0:
				case 1:
					// Es-Mx
					// Botones de idioma Español
					btn_poliza_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_agregar, 200, 200));
					btn_poliza_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_editar, 200, 100));
					btn_poliza_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_eliminar, 200, 100));
					break;
				case 2:
					// En-US
					// Botones de idioma Inglés
					btn_poliza_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_agregar_eng, 200, 200));
					btn_poliza_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_editar_eng, 200, 100));
					btn_poliza_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_eliminar_eng, 200, 100));
					break;
				case 3:
					// Pt-BR
					// Botones de idioma Portugués Brasileño
					btn_poliza_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_agregar_por, 200, 200));
					btn_poliza_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_editar_por, 200, 100));
					btn_poliza_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_eliminar_por, 200, 100));
					break;
				case 4:
					// De-DE
					// Botones de idioma Alemán
					btn_poliza_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_agregar_ger, 200, 200));
					btn_poliza_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_editar_ger, 200, 100));
					btn_poliza_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_poliza_eliminar_ger, 200, 100));
					break;
			}

			btn_poliza_agregar.Click += delegate
			{
				polizaAgregar();
			};

			btn_poliza_editar.Click += delegate
			{
				polizaEditar();
			};

			btn_poliza_eliminar.Click += delegate
			{
				polizaEliminiar();
			};


		}

		/// <summary>
		/// Polizas the agregar.
		/// </summary>
		private void polizaAgregar()
		{
			Intent intent = new Intent(this, typeof(ConfiguracionPolizaAgregar));
			StartActivity(intent);
		}

		/// <summary>
		/// Polizas the editar.
		/// </summary>
		private void polizaEditar()
		{
			// Policies are read fresh on each tap from storage under the documents folder, so one
			// added on another screen appears on the next tap.
			IPolizaConf polizaConf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
			List<Poliza> polizas = polizaConf.obtenerPolizas();

			// Zero policies only alerts. With one or more, the list goes to the selection screen
			// as a JSON string under "polizas", with "accion" set to "editar".
			if (polizas.Count == 0)
			{
				new Alert().Aviso(ResX.RecursosApp.MensajeSinPolizas, this).Show();
			}
			else
			{
				var intent = new Intent(this, typeof(PolizaSeleccionarReload));
				intent.PutExtra("accion", "editar");
				intent.PutExtra("polizas", JsonConvert.SerializeObject(polizas));
				StartActivity(intent);
			}
		}

		/// <summary>
		/// Polizas the eliminiar.
		/// </summary>
		private void polizaEliminiar()
		{
			// Same flow as polizaEditar, but "accion" is "eliminar"; the JSON payload is built the
			// same way.
			IPolizaConf polizaConf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
			List<Poliza> polizas = polizaConf.obtenerPolizas();

			if (polizas.Count == 0)
			{
				new Alert().Aviso(ResX.RecursosApp.MensajeSinPolizas, this).Show();
			}
			else
			{
				var intent = new Intent(this, typeof(PolizaSeleccionarReload));
				intent.PutExtra("accion", "eliminar");
				intent.PutExtra("polizas", JsonConvert.SerializeObject(polizas));
				StartActivity(intent);
			}
		}

		/// <summary>
		/// Creacion del Menu
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// The menu resource is inflated first so FindItem can locate the add item, which is
			// then forced visible.
			MenuInflater.Inflate(Resource.Menu.menu_configuracion_polizas, menu);
			if (menu != null)
			{
				//Barra de herramientas
				IMenuItem btn_agregar = menu.FindItem(Resource.Id.btn_addPoliza);
				btn_agregar.SetVisible(true);
			}
			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// Eventos para los Botones del menu Toolbar
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Home finishes the activity. The add item reuses polizaAgregar, so it behaves exactly
			// like the add button. Any other item goes to the base class.
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home: // Activa el ToolBar Back
					Finish();
					return true;
				case Resource.Id.btn_addPoliza:
					polizaAgregar();
					return true;
				default:
					return base.OnOptionsItemSelected(item);
			}
		}
	}
}
