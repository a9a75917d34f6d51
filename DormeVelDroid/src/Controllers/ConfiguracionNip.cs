/*
 * Screen for managing a NIP. It shows add, edit and restore image buttons, with pictures chosen by
 * a language id from the launching intent. On each tap it re-checks the stored NIP through
 * NIPConf, then opens the matching activity or shows an alert. NIPValidar is the shared first
 * step: every click handler calls it and then branches on the pregunta and serError fields it
 * writes. Adding needs pregunta true and no caught error; editing and restoring need pregunta
 * false.
 */
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using DormeVel.Servicios.Configuracion;
using System;

using Android.Views;
using Android.Content;

using Android.App;
using Android.Hardware.Fingerprints;
using AndroidX.AppCompat.App;
using Android.Graphics;
using Android.Content.Res;
using ZXing.Mobile;

namespace DormeVel.Droid.Controllers
{
    [Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionNip : AppCompatActivity
    {
        /// <summary>
        /// Set to true when NIPValidar catches an exception. Only the add path reads it; editing
        /// and restoring ignore it.
        /// </summary>
        bool serError;
        /// <summary>
        /// Result of the last validaNIP call: true lets the add screen open, false lets edit and
        /// restore open. If the check throws, it keeps its previous value, which is false on a
        /// fresh activity.
        /// </summary>
        bool pregunta;

        LinearLayout main_content;
        ImageButton BtnNipAgregar, BtnNipEditar, BtnNipRestaurar;
        TextView txtAyuda;

        /// <summary>
        /// Holds the last navigation intent; each NIP action overwrites it just before starting its
        /// activity.
        /// </summary>
        Intent intent;

        int idIdioma;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Destruye los objetos en memoria cuando se mata la activity
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = DormeVel.ResX.RecursosApp.GestionNipTelvanex;
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.ConfiguracionNip);
            // Styles the layout's toolbar and installs it as the action bar. Enabling home-as-up
            // is what lets Android.Resource.Id.Home reach OnOptionsItemSelected.
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // A missing extra yields 0, which the switch below treats the same as 1.
            idIdioma = Intent.GetIntExtra("idIdioma", 0);

            // Computed once here and captured by all three click handlers, so every NIP check
            // reads storage under the same documents folder.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            BtnNipAgregar = (ImageButton)FindViewById(Resource.Id.ibtn_nip_agregar);
            BtnNipEditar = (ImageButton)FindViewById(Resource.Id.ibtn_nip_editar);
            BtnNipRestaurar = (ImageButton)FindViewById(Resource.Id.ibtn_nip_restaurar);
            txtAyuda = (TextView)FindViewById(Resource.Id.tv_ayudar);

            txtAyuda.Text = ResX.RecursosApp.ConfiguracionNipAyuda;

            // Cases 0 and 1 share the Spanish pictures; 2, 3 and 4 pick English, Portuguese and
            // German. Any other id matches no case and this code sets no picture. The add button
            // is decoded with 200 by 200, the other two with 200 by 100.
            switch (idIdioma)
            {
                case 0:
                case 1:
                    // Es-Mx
                    // Botones de idioma Español
                    BtnNipAgregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipAgregarBtn, 200, 200));
                    BtnNipEditar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipEditarBtn, 200, 100));
                    BtnNipRestaurar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipRestaurarBtn, 200, 100));
                    break;
                case 2:
                    // En-US
                    // Botones de idioma Ingles
                    BtnNipAgregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipAgregarBtnEng, 200, 200));
                    BtnNipEditar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipEditarBtnEng, 200, 100));
                    BtnNipRestaurar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipRestaurarBtnEng, 200, 100));
                    break;
                case 3:
                    // Pt-BR
                    // Botoes de idioma Portugues Brasil
                    BtnNipAgregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipAgregarBtnPor, 200, 200));
                    BtnNipEditar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipEditarBtnPor, 200, 100));
                    BtnNipRestaurar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipRestaurarBtnPor, 200, 100));
                    break;
                case 4:
                    // De-DE
                    // Botoes de idioma Aleman
                    BtnNipAgregar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipAgregarBtnGer, 200, 200));
                    BtnNipEditar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipEditarBtnGer, 200, 100));
                    BtnNipRestaurar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.gestionNipRestaurarBtnGer, 200, 100));
                    break;
            }
            

            // Validation runs on every tap, so the decision reflects storage at tap time, such as
            // after returning from the add screen. The non-short-circuit & evaluates both flags.
            // With serError false and pregunta true the add screen opens; every other combination
            // shows the NIP-exists alert.
            BtnNipAgregar.Click += delegate
            {
                NIPValidar(path);
                if (!serError & pregunta)
                {
                    NIPAgregar();
                }
                else
                {
                    new Alert().Aviso(ResX.RecursosApp.MensajeExisteNip, this).Show();
                }
            };

            // Only pregunta decides here: false opens the edit screen, true shows the alert from
            // NoNipConf.
            BtnNipEditar.Click += delegate
            {
                NIPValidar(path);
                if (!pregunta)
                {
                    NIPEditar();
                }
                else
                {
                    this.NoNipConf();
                }
            };

            // Same rule as editing: false opens the restore screen, true shows the no-NIP alert.
            BtnNipRestaurar.Click += delegate
            {
                NIPValidar(path);
                if (!pregunta)
                {
                    NIPRestaurar();
                }
                else
                {
                    this.NoNipConf();
                }
            };
        }

        /// <summary>
        /// No nips the conf.
        /// </summary>
        private void NoNipConf()
        {
            new Alert().Aviso(ResX.RecursosApp.MensajeNoExisteNip, this).Show();
        }

        /// <summary>
        /// NIP Agregar
        /// </summary>
        private void NIPAgregar()
        {
            intent = new Intent(this, typeof(ConfiguracionNipAgregar));
            StartActivity(intent);
        }

        private void NIPEditar()
        {
            intent = new Intent(this, typeof(ConfiguracionNipEditar));
            StartActivity(intent);
        }

        private void NIPRestaurar()
        {
            intent = new Intent(this, typeof(ConfiguracionNipRestaurar));
            StartActivity(intent);
        }

        /// <summary>
        /// Builds a fresh NIPConf on the given folder on each call and stores validaNIP's answer in
        /// pregunta. Both catch blocks only log and set serError, so no exception leaves this
        /// method and callers branch on the flags alone.
        /// </summary>
        private void NIPValidar(String path)
        {
            try
            {
                INIPConf nipConf = new NIPConf(path);
                pregunta = nipConf.validaNIP();
            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                serError = true;
                Console.WriteLine("Error Servicio: " + se.Message);
            }
            catch (Exception e)
            {
                serError = true;
                Console.WriteLine("Error Generico: " + e.Message);
            }
        }


        /// <summary>
        /// Handles only the toolbar up arrow by finishing this activity; other items go to the base
        /// implementation.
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
