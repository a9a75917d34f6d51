/*
 * Shows image buttons for emergency phone numbers and opens the dialer with the number of the
 * pressed button. OnCreate sizes the root layout to the screen height, loads scaled images into
 * the buttons and wires each click to Llamar with a fixed tel: URI. Llamar opens the dialer only
 * while the phone permission is granted. Otherwise it shows a message, and tapping that message
 * opens the app's system settings page.
 */
using System;
using Android.App;
using Android.OS;
using DormeVel.Droid.Utils;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Net;
using DormeVel.Modelo.Validacion;

using AndroidX.AppCompat.App;
using Android.Graphics;
using DormeVel.ResX;

namespace DormeVel.Droid.Controllers
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]

    public class NumerosEmergencia : AppCompatActivity
    {
        private LinearLayout rootContentView;
        private ImageButton ImgBtnDravivio;
        private ImageButton ImgBtnCruzRo;
        private ImageButton ImgBtnPolicia;
        private ImageButton ImgBtnLoca;
        private ImageButton ImgBtnBomberos;

        private Validaciones validaciones;

        private TextView TextViewValidation;
        int idIdioma;

        /// <summary>
        /// Calls the base first, then forces a garbage collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Telefonos;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.act_numeros_emergencia);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Selects the image branch below; a missing extra gives 0.
            idIdioma = this.Intent.GetIntExtra("idIdioma", 0);
            Android.Util.DisplayMetrics displaymetrics = Resources.DisplayMetrics;

            validaciones = new Validaciones(this);

            rootContentView = (LinearLayout)FindViewById(Resource.Id.contenidoRaiz);
            // Stretches the root layout to the full display height in pixels, taken from the
            // display metrics.
            rootContentView.LayoutParameters.Height = displaymetrics.HeightPixels;

            ImgBtnCruzRo = (ImageButton)FindViewById(Resource.Id.circulo_rojo);
            ImgBtnLoca = (ImageButton)FindViewById(Resource.Id.loca);
            ImgBtnDravivio = (ImageButton)FindViewById(Resource.Id.dravivio);
            TextViewValidation = (TextView)FindViewById(Resource.Id.textValidateView);
            // The loca button is hidden, so its click handler below cannot be reached while it
            // stays Gone.
            ImgBtnLoca.Visibility = ViewStates.Gone;

            // The message starts hidden per the layout and is shown by Llamar when the phone
            // permission is missing.
            TextViewValidation.Text = RecursosApp.ValidationPhonePermission;
            TextViewValidation.Click += (b, e) =>
            {
                // A "package:" URI with this app's name opens its settings details page, where the
                // user can grant the phone permission.
                Intent i = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                this.StartActivity(new Intent(i));
            };

            // Cases 0 to 4 all decode the same images at the same sizes; any other idIdioma, such
            // as 7, matches no case and leaves the buttons with their layout images.
            switch (idIdioma)
            {
                // Each image is decoded through ResizeImage with its own size arguments.
                case 0:
                    ((ImageView)ImgBtnCruzRo).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.circulo_rojo, 150, 200));
                    ((ImageView)ImgBtnLoca).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.loca, 150, 100));
                    ((ImageView)ImgBtnDravivio).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.dravivio, 200, 150));
                    break;
                case 1:
                    ((ImageView)ImgBtnCruzRo).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.circulo_rojo, 150, 200));
                    ((ImageView)ImgBtnLoca).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.loca, 150, 100));
                    ((ImageView)ImgBtnDravivio).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.dravivio, 200, 150));
                    break;
                case 2:
                    ((ImageView)ImgBtnCruzRo).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.circulo_rojo, 150, 200));
                    ((ImageView)ImgBtnLoca).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.loca, 150, 100));
                    ((ImageView)ImgBtnDravivio).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.dravivio, 200, 150));
                    break;
                case 3:
                    ((ImageView)ImgBtnCruzRo).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.circulo_rojo, 150, 200));
                    ((ImageView)ImgBtnLoca).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.loca, 150, 100));
                    ((ImageView)ImgBtnDravivio).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.dravivio, 200, 150));
                    break;
                case 4:
                    ((ImageView)ImgBtnCruzRo).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.circulo_rojo, 150, 200));
                    ((ImageView)ImgBtnLoca).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.loca, 150, 100));
                    ((ImageView)ImgBtnDravivio).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.dravivio, 200, 150));
                    break;
            }


            // Each button passes a fixed tel: URI to Llamar.
            ImgBtnCruzRo.Click += (b, e) =>
            {
                Llamar("tel:012660481");
            };

            ImgBtnLoca.Click += (b, e) =>
            {
                Llamar("tel:116");
            };

            ImgBtnDravivio.Click += (b, e) =>
            {
                Llamar("tel:015550123");
            };


        }

        /// <summary>
        /// Parses the tel: string into a URI and starts ActionDial, which opens the dialer with the
        /// number filled in rather than placing the call. The permission check runs first, and a
        /// denial only reveals the settings message.
        /// </summary>
        private void Llamar(string llamar)
        {
            if (validaciones.permissionPhone() == PermissionVal.Aceptado)
            {
                TextViewValidation.Visibility = ViewStates.Gone;
                Android.Net.Uri number = Android.Net.Uri.Parse(llamar);
                Intent callIntent = new Intent(Android.Content.Intent.ActionDial, number);
                this.StartActivity(callIntent);
            }
            else
            {
                TextViewValidation.Visibility = ViewStates.Visible;
            }
        }

        //permitir click en titulo de actionbar
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The home arrow closes the screen without setting a result.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }


    }
}
