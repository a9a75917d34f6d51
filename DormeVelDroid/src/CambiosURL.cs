/*
 * Declares a portrait-only activity labelled URL whose creation runs only the base Activity setup
 * and sets no content view.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
namespace DormeVel.Droid
{
    [Activity(Label = "URL", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CambiosURL : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
