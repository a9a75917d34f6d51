/*
 * Fragment with three image buttons for relatives' phones to notify, with pictures picked by a
 * language id. Adding goes straight to the add/edit screen. Editing and deleting first load the
 * stored phone list and pass it on as JSON, or show an alert when the list is empty or loading
 * fails. The inflated view is cached in a field between OnCreateView calls and dropped in
 * OnDestroyView.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Widget;
using Android.Views;
using Android.OS;
using AndroidX.Fragment.App;

using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using Newtonsoft.Json;

namespace DormeVel.Droid.Controllers
{
    /// <summary>
    /// Fragment for relatives' phones to notify. The language id comes through the constructor and is
    /// kept in the arguments so it survives recreation.
    /// </summary>
    public class ConfiguracionNotificarFamiliares : Fragment
	{
		/// <summary>
		/// Cached root view, reused while not null. OnDestroyView clears it so the next
		/// OnCreateView inflates a new one.
		/// </summary>
		View view;
		LinearLayout main_content;

        int id_idioma;

		/// <summary>
		/// The framework uses this parameterless constructor when it recreates the fragment. In
		/// that case id_idioma stays 0 until OnCreateView reads it back from Arguments.
		/// </summary>
		public ConfiguracionNotificarFamiliares()
		{
		}
		public ConfiguracionNotificarFamiliares(int idioma)
		{
            id_idioma = idioma;
            var args = new Bundle();
            args.PutInt("id_idioma", idioma);
            Arguments = args;
		}
		public override void OnDestroyView()
		{
			base.OnDestroyView();
			// Clears main_content of its children before the view reference is dropped.
			main_content.RemoveAllViews();
			view = null;
			// Destruye los objetos en memoria cuando se mata la activity
			GC.Collect();
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflates only when no cached view exists. attachToRoot is false because the
			// framework adds the returned view to the container itself.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.ConfiguracionNotificarFamiliares, container, false);
			}
			var btn_tel_agregar = (ImageButton)view.FindViewById(Resource.Id.ibtn_tel_agregar_n);
			var btn_tel_editar = (ImageButton)view.FindViewById(Resource.Id.ibtn_tel_editar_n);
			var btn_tel_eliminar = (ImageButton)view.FindViewById(Resource.Id.ibtn_tel_eliminar_n);

			main_content = (LinearLayout)view.FindViewById(Resource.Id.main_content);

			// The bundle value wins, and the field is only the fallback when the key is absent.
			// For example, a fragment built with the constructor taking 3 and later recreated
			// through the empty one restores 3 here.
			if (Arguments != null)
			{
				id_idioma = Arguments.GetInt("id_idioma", id_idioma);
			}

			// 0 and 1 give Spanish, 2 English, 3 Portuguese, 4 German; any other id sets no
			// picture. The add button is decoded with 200 by 200, the other two with 200 by 100.
			switch (id_idioma)
			{
				case 0:
				case 1:
					// Es-Mx
					// Botones de idioma Español
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_agregar_n, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_editar_n, 200, 100));
					btn_tel_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_eliminar_n, 200, 100));
					break;
				case 2:
					// En-US
					// Botones de idioma Inglés
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_agregar_n_eng, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_editar_n_eng, 200, 100));
					btn_tel_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_eliminar_n_eng, 200, 100));
					break;
				case 3:
					// Pt-BR
					// Botones de idioma Portugués Brasileño
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_agregar_n_por, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_editar_n_por, 200, 100));
					btn_tel_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_eliminar_n_por, 200, 100));
					break;
				case 4:
					// De-DE
					// Botones de idioma Alemán
					btn_tel_agregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_agregar_n_ger, 200, 200));
					btn_tel_editar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_editar_n_ger, 200, 100));
					btn_tel_eliminar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.btn_tel_eliminar_n_ger, 200, 100));
					break;
			}

			// Adding skips the list lookup. The edit and delete buttons share
			// ListaNotificarFamiliar and differ only in the action string and the title resource.
			btn_tel_agregar.Click += delegate
			{
				this.AgregarTelFamiliar("agregar", ResX.RecursosApp.AgregarTelefono);
			};

			btn_tel_editar.Click += delegate
			{
				this.ListaNotificarFamiliar("editar", ResX.RecursosApp.EditarTelefono);
			};

			btn_tel_eliminar.Click += delegate
			{
				this.ListaNotificarFamiliar("eliminar", ResX.RecursosApp.SeleccioneTelefonoEliminar);
			};

			return view;
		}

		private void AgregarTelFamiliar(String accion, String titulo)
		{
			// Starts the add/edit activity from the application context, carrying the action and
			// title as string extras.
			var intent = new Intent(this.Activity.ApplicationContext, typeof(ConfiguracionNotificarFamiliaresAgregarEditar));

			intent.PutExtra("accion", accion);
			intent.PutExtra("titulo", titulo);

			StartActivity(intent);
		}

		private void ListaNotificarFamiliar(String accion, String titulo)
		{
			try
			{
				// Reads the phones from storage under the documents folder on every call, so the
				// list reflects any phone added since the last tap.
				TelefonoFamiliarConf familiarConf = new TelefonoFamiliarConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
				List<TelefonoFamiliar> lista = familiarConf.obtener_telefonos_familiares();

				// A null or empty list shows the no-phone alert and returns without navigating.
				if (lista == null || lista.Count < 1)
				{
					new Alert().Aviso(ResX.RecursosApp.MensajeNoExisteTelefono, this.Activity).Show();
					return;
				}
				var intent = new Intent(this.Activity.ApplicationContext, typeof(ConfiguracionNotificarFamiliaresLista));

				intent.PutExtra("accion", accion);
				intent.PutExtra("titulo", titulo);
				// The whole list is serialized with Json.NET into the "object" extra, next to
				// "accion" and "titulo".
				intent.PutExtra("object", JsonConvert.SerializeObject(lista));
				StartActivity(intent);
			}
			catch (ServiceException se)
			{
				// A ServiceException shows its own message. Any other exception shows the generic
				// message built by ConfApp.MSJ_GENERICO. Both are also logged to the console.
				new Alert().Aviso(se.Message, this.Activity).Show();
				Console.WriteLine("Error Service: " + se.Message);
			}
			catch (Exception ex)
			{
				new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeTelefonoNoAgregado), this.Activity).Show();
				Console.WriteLine("Error Generico: " + ex.Message);
			}
		}
	}
}
