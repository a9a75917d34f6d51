/*
 * Handles actions on a policy. OnCreate creates the preference manager and colours the toolbar
 * only if one is found. editarPoliza opens the policy editor with the policy as JSON. Home
 * finishes the activity, while the acciones_poliza item is consumed without doing anything.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;

namespace DormeVel.Droid.Controllers
{

     /// <summary>
     /// Has no SetContentView, so FindViewById returns null and the toolbar calls are skipped.
     /// </summary>
     [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PolizaAcciones : AppCompatActivity
    {
        private Intent intent;
        private PrefManager pref;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            pref = new PrefManager(this);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // The null-conditional calls let OnCreate finish without a toolbar.
            toolbar?.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar?.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar?.SetBackgroundColor(Android.Graphics.Color.White);
        }

        private void editarPoliza(Poliza poliza)
        {
            // The editor receives the policy under the "object" extra and rebuilds it from the
            // JSON.
            intent = new Intent(this.ApplicationContext, typeof(ConfiguracionPolizaEditar));
            intent.PutExtra("object", JsonConvert.SerializeObject(poliza));
            this.StartActivity(intent);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                // Returning true marks the item as handled, so the base class does not process it.
                case Resource.Id.acciones_poliza:
                    {

                        return true;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
