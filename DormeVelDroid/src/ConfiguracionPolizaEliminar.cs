/*
 * Hosts a portrait-only screen built from the configuracionPolizaEliminar layout, showing its main
 * panel under the same white toolbar styling used by the edit screen. OnCreate keeps the panel in
 * mainP, OnDestroy clears it, and the Up arrow is the only menu action handled here, closing the
 * activity.
 */
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

namespace DormeVel.Droid
{
    [Android.App.Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionPolizaEliminar : AppCompatActivity
    {
        private LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing mainP drops this activity's reference to the panel once it is destroyed.
            mainP = null;
            System.GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = DormeVel.ResX.RecursosApp.EliminarPoliza;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.configuracionPolizaEliminar);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainPanelPolizaEliminar);
            // The panel is made visible explicitly whatever its visibility is in the layout.
            mainP.Visibility = Android.Views.ViewStates.Visible;
            AndroidX.AppCompat.Widget.Toolbar toolbar =
                FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            // This must follow SetSupportActionBar, because SupportActionBar is only available
            // once the toolbar is installed.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // No options menu is inflated, so Up is the only item handled; anything else falls
            // through to the base class.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }


    }
}
