/*
 * A full-screen portrait activity that shows the title and message passed in the starting Intent's
 * "titulo" and "mensaje" extras. OnCreate sizes the root layout to the display in pixels and
 * registers a receiver. The screen closes when its button is tapped or when a broadcast with the
 * "close" action arrives. The root layout is kept in a static field so OnDestroy can empty it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DormeVel.Droid
{
    [Activity(Theme = "@style/MyTheme.transluentTheme",ScreenOrientation = ScreenOrientation.Portrait)]
    public class EmergenciaPantallaBloque : Activity
    {
        /// <summary>
        /// Static, so it refers to the root layout of the most recently created instance; OnDestroy
        /// empties whatever it points to at that moment.
        /// </summary>
        public static LinearLayout mainP;
        private TextView PantallaBloqueoTitulo;
        private TextView PantallaBloqueoMensaje;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            System.GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Display size in pixels, used to make the root layout exactly fill the screen.
            DisplayMetrics medidas = this.Resources.DisplayMetrics;
            int height = medidas.HeightPixels;
            int width = medidas.WidthPixels;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EmergenciaPantallaPortada);

            String titulo = Intent.GetStringExtra("titulo");
            String mensaje = Intent.GetStringExtra("mensaje");


            mainP = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            mainP.LayoutParameters.Width=width;
            mainP.LayoutParameters.Height= height;

            var cancel = FindViewById<ImageButton>(Resource.Id.PantallaBloqueoButtonSiguiente);
            PantallaBloqueoTitulo = FindViewById<TextView>(Resource.Id.PantallaBloqueoTitulo);
            PantallaBloqueoMensaje = FindViewById<TextView>(Resource.Id.PantallaBloqueoMensaje);

            PantallaBloqueoTitulo.Text = titulo;
            PantallaBloqueoMensaje.Text = mensaje;

            cancel.Click += delegate
            {
                Finish();
            };
            firstReceiver = new FirstReceiver(this);

            // Any broadcast with action "close" received while this activity is registered
            // finishes it through FirstReceiver.
            RegisterReceiver(firstReceiver, new IntentFilter(ACTION_CLOSE), ActivityFlags.GrantWriteUriPermission);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);
            // The base handler still runs, but false is returned for every key, reporting the
            // event as not handled.
            return false;
        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        public static String ACTION_CLOSE = "close";
        FirstReceiver firstReceiver;
        
        class FirstReceiver : BroadcastReceiver
        {
            private Activity activity;

            public FirstReceiver(Activity activity)
            {
                this.activity = activity;
            }
            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action.Equals(ACTION_CLOSE))
                {
                    activity.Finish();
                }
            }
        }

        
    }
}
