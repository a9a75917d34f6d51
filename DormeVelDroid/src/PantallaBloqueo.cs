/*
 * Shows a full-screen blocking notice whose body text comes from the "mensaje" intent extra, with
 * a button that opens the app's store page. Back is swallowed, so the store button is the screen's
 * only action.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Util;
using DormeVel.ResX;
namespace DormeVel.Droid
{

    [Activity(Theme = "@style/MyTheme.transluentTheme",ScreenOrientation = ScreenOrientation.Portrait)]
    public class PantallaBloqueo: Activity
    {
        private RelativeLayout RelativeLayoutBloqueo;
        private Button ButtonActualizar;
        private TextView TexViewDormevel;
        private TextView TextViewTitle;
        private TextView TextViewBloqueo;
        protected override void OnCreate( Bundle savedInstanceState)
        {
            // The screen size is read before base.OnCreate; the root layout is then stretched to
            // these pixel dimensions so that it covers the whole display.
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            var heightInPixels = displayMetrics.HeightPixels;
            var widthInPixels = displayMetrics.WidthPixels;
            var mensaje = Intent.GetStringExtra("mensaje");
            base.OnCreate(savedInstanceState);
            
            SetContentView(Resource.Layout.pantalla_bloqueo);

            

          
            RelativeLayoutBloqueo = FindViewById<RelativeLayout>(Resource.Id.RelativeLayoutBloqueo);
            RelativeLayoutBloqueo.LayoutParameters.Width = widthInPixels;
            RelativeLayoutBloqueo.LayoutParameters.Height = heightInPixels;

            RelativeLayoutBloqueo.LayoutParameters.Width = widthInPixels;
            RelativeLayoutBloqueo.LayoutParameters.Height = heightInPixels;

            TexViewDormevel = FindViewById<TextView>(Resource.Id.TextViewDormeVel);
            TextViewTitle = FindViewById<TextView>(Resource.Id.TextViewTitle);
            TextViewBloqueo = FindViewById<TextView>(Resource.Id.TextViewBloqueo);
            ButtonActualizar = FindViewById<Button>(Resource.Id.btnbloqueoDormevel);

            TexViewDormevel.Text = RecursosApp.VerificacionVersionDormevel;
            TextViewTitle.Text = RecursosApp.VerificacionVersionTitulo;
            // The caller supplies the explanation; every other label comes from resources.
            TextViewBloqueo.Text = mensaje;
            ButtonActualizar.Text = RecursosApp.VerificacionVersionActualizar;

           

            // Opens the store listing through ActionView without finishing this activity, so
            // returning from the store shows the block again.
            ButtonActualizar.Click += delegate
            {
                var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=mx.com.dravivio.DormeVel&hl=es_MX");
                var intent = new Intent(Intent.ActionView, uri);
                this.StartActivity(intent);
            };


        }
        /// <summary>
        /// The empty override means the back key does nothing, so this screen can't be dismissed
        /// with back.
        /// </summary>
        public override void OnBackPressed()
        {

        }
        
    }
}
