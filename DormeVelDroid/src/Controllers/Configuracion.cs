/*
 * Shows a settings screen with four image buttons and opens a different activity from each one.
 * The button images are chosen by the language id read from the starting intent. The language id
 * is read once in OnCreate and forwarded as an extra to the phone and password screens, while the
 * language screen instead gets the alternating vista value. The toolbar's up arrow, enabled in
 * OnCreate, is handled in OnOptionsItemSelected by closing the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace DormeVel.Droid.Controllers
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Configuracion : AppCompatActivity
    {
        /// <summary>
        /// Reused by every click handler; each click replaces it with a new intent before starting
        /// the target activity.
        /// </summary>
        private Intent intent;
        private int idIdioma;
        /// <summary>
        /// Starts at 0 and flips after every language-button click, so the first click sends 0, the
        /// second 1 and the third 0 again; the value lives only as long as this activity instance.
        /// </summary>
        private int vista;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Forces a garbage collection right after the base teardown, every time this activity
            // is destroyed.
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The title is set from the localized resources before the base call and the layout
            // inflation.
            Title = ResX.RecursosApp.Configuracion;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutConfiguracion);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.main_tbar);

            // Title and subtitle share one hex color parsed at runtime, on a white toolbar
            // background.
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);

            // SupportActionBar is non-null only after this call, which the next statement relies
            // on.
            SetSupportActionBar(toolbar);

            // Enable the back button in the title bar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A missing extra yields 0, which falls into the first branch below together with id
            // 1.
            idIdioma = Intent.GetIntExtra("idIdioma", 0);

            ImageButton imageButtonConfig = (ImageButton)FindViewById(Resource.Id.configBtnPop);
            ImageButton imageButtonPhone = (ImageButton)FindViewById(Resource.Id.configBtnPhone);
            ImageButton imageButtonPass = (ImageButton)FindViewById(Resource.Id.btnConfigPass);
            ImageButton imageButtonLanguage = (ImageButton)FindViewById(Resource.Id.configBtnLanguage);

            // The password button is hidden from the start, yet it still gets a bitmap and a click
            // handler below.
            imageButtonPass.Visibility = Android.Views.ViewStates.Gone;

            // Ids 0 and 1 share one image set and ids 2, 3 and 4 each have their own; any other id
            // matches no case, so none of the four buttons gets a bitmap here.
            if (idIdioma == 0 || idIdioma == 1)
            {
                imageButtonConfig.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigVM, 150, 200));
                imageButtonPhone.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnPhoneLsVM, 150, 100));
                imageButtonPass.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigPassVM, 200, 150));
                imageButtonLanguage.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_language_vm, 200, 150));
            }
            else
            {
                switch (idIdioma)
                {

                    case 2:
                        imageButtonConfig.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigDL, 150, 200));
                        imageButtonPhone.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnPhoneDL, 150, 100));
                        imageButtonPass.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigPassDL, 200, 150));
                        imageButtonLanguage.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_language_dl, 200, 150));
                        break;
                    case 3:
                        imageButtonConfig.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigKM, 150, 200));
                        imageButtonPhone.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnPhoneKM, 150, 100));
                        imageButtonPass.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigPassKM, 200, 150));
                        imageButtonLanguage.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_language_km, 200, 150));
                        break;
                    case 4:
                        imageButtonConfig.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigPL, 150, 200));
                        imageButtonPhone.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnPhonePL, 150, 100));
                        imageButtonPass.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnConfigPassPL, 200, 150));
                        imageButtonLanguage.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_language_pl, 200, 150));
                        break;
                }
            }

            imageButtonConfig.Click += (sender, e) =>
            {
                // Unlike the other targets, this intent carries no language id.
                intent = new Intent(this, typeof(PolizaSeleccionarReload));
                StartActivity(intent);
            };

            imageButtonPhone.Click += (sender, e) =>
            {
                intent = new Intent(this, typeof(ConfiguracionTelefono));
                intent.PutExtra("idIdioma", idIdioma);
                StartActivity(intent);
            };

            imageButtonPass.Click += (sender, e) =>
            {
                intent = new Intent(this, typeof(ConfiguracionNip));
                intent.PutExtra("idIdioma", idIdioma);
                StartActivity(intent);
            };

            imageButtonLanguage.Click += (sender, e) =>
            {
                intent = new Intent(this, typeof(AjustesIdioma));
                // The current value is put on the intent first and only then flipped; both
                // branches send the same pre-flip value.
                if (vista == 0)
                {
                    intent.PutExtra("vista", vista);
                    vista = 1;
                }
                else
                {
                    intent.PutExtra("vista", vista);
                    vista = 0;
                }
                StartActivity(intent);
            };
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Home is the id the up arrow reports; every other item goes to the base
            // implementation, whose result is returned.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
