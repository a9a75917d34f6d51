/*
 * Builds native AppCompat alert dialogs for an Android context. Most methods return a builder that
 * is not yet shown, cannot be cancelled and carries a localized title and an accept button, so the
 * caller decides when to call Show. openPlayStore shows its own dialog. personalizable and
 * showPersonalizable are used in that order: the first builds a titled builder with no buttons,
 * and the second creates and shows it and then resizes its message and button text.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using DormeVel.ResX;
using System;

namespace DormeVel.Droid
{
    public class Alert
    {
        private Android.App.AlertDialog _dialog;

        //Al momento de sera compilado para android se manda llamar a esta clase para mostrar el dialogo nativo
        public Alert() { }

        /// <summary>
        /// The accept button has an empty handler, so pressing it only closes the dialog. Because
        /// cancelling is disabled, back and outside taps do not close it, and the button is the
        /// only way out.
        /// </summary>
        public AndroidX.AppCompat.App.AlertDialog.Builder Aviso(String message, Context context)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
            builder.SetTitle(RecursosApp.Aviso);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) => { });
            return builder;
        }


        /// <summary>
        /// An int message goes through the SetMessage overload that takes a string resource id, so
        /// the caller must pass a resource id, not a number to display. The title and button text
        /// here are fixed literals, not RecursosApp resources.
        /// </summary>
        public AndroidX.AppCompat.App.AlertDialog.Builder AvisoInt(int message, Context context)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
            builder.SetTitle("Aviso");
            builder.SetMessage(message);
            builder.SetCancelable(false);
            builder.SetPositiveButton("OK", (sender, e) => { });
            return builder;
        }


        public AndroidX.AppCompat.App.AlertDialog.Builder Informacion(String message, Context context)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
            builder.SetTitle(RecursosApp.Informacion);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            // Accepting finishes the host screen, so context must be an Activity or the cast
            // throws InvalidCastException.
            builder.SetPositiveButton(RecursosApp.Aceptar, (se, ev) =>
            {
                ((Activity)context).Finish();
            });
            return builder;
        }


        public void Dismiss()
        {
            _dialog.Dismiss();
        }

        public void openPlayStore(String message, Context context)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
            builder.SetTitle(RecursosApp.Informacion);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
            {
                // ActionView on this web URI lets the system pick an app that can open the store
                // page.
                Android.Net.Uri uri = Android.Net.Uri.Parse(@"https://play.google.com/store/apps/details?id=mx.com.dravivio.DormeVel&hl=es_MX");
                Intent intent = new Intent(Intent.ActionView, uri);
                context.StartActivity(intent);
            });
            // The negative button only closes the dialog.
            builder.SetNegativeButton(RecursosApp.VerificacionVersionmMasTarde, (sender, e) => { });
            builder.Show();
        }


        public AndroidX.AppCompat.App.AlertDialog.Builder personalizable(String title, String message, Context context)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            return builder;
        }

        /// <summary>
        /// Show runs before the lookups because the dialog's message and button views exist only
        /// once it is shown. Sizes use Dip units, so they ignore the user's font scale. Button1 is
        /// the positive button and Button2 is the negative one.
        /// </summary>
        public void showPersonalizable(AndroidX.AppCompat.App.AlertDialog.Builder builder, float sizeText)
        {
            // GENERAR AlertDialog
            AndroidX.AppCompat.App.AlertDialog alert = builder.Create();
            alert.Show();

            // MENSAJE
            Android.Widget.TextView message = (Android.Widget.TextView)alert.FindViewById(Android.Resource.Id.Message);
            message.SetTextSize(Android.Util.ComplexUnitType.Dip, sizeText);

            // BOTON OK
            Android.Widget.Button ok = (Android.Widget.Button)alert.FindViewById(Android.Resource.Id.Button1);
            ok.SetTextSize(Android.Util.ComplexUnitType.Dip, sizeText);
            // BOTON CANCELAR
            Android.Widget.Button cancel = (Android.Widget.Button)alert.FindViewById(Android.Resource.Id.Button2);
            cancel.SetTextSize(Android.Util.ComplexUnitType.Dip, sizeText);
        }
    }
}
