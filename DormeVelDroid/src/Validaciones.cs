/*
 * Runs the precondition checks the app needs before a screen proceeds: a stored policy, a stored
 * and confirmed phone number, a network connection, an enabled GPS provider, location and phone
 * permissions, and a driver name on a policy. A failing bool check shows a modal AlertDialog whose
 * button opens the matching configuration or system settings screen. It returns false at once,
 * without waiting for the user. Stored setup state is read through a fresh AplicacionConf rooted
 * at the personal folder on every call, and permission requests use the codes 2001 and 2002, which
 * the activity's result callback must tell apart. The class also acts as a checked-change listener
 * that shows or hides the positive button of a terms dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Java.Lang;
using Newtonsoft.Json;
using DormeVel.Droid;
using DormeVel.Modelo.Configuracion;
using DormeVel.Modelo.Validacion;
using DormeVel.ResX;
using DormeVel.Servicios.Configuracion;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DormeVel.Droid
{
    public class Validaciones : Java.Lang.Object, global::Android.Widget.CompoundButton.IOnCheckedChangeListener
    {
        /// <summary>
        /// These are the request codes passed to RequestPermissions, and the activity's permission
        /// callback receives the same value. They are static and writable, so a change affects
        /// every instance.
        /// </summary>
        public static int validation_gps = 2001;
        public static int validation_phone = 2002;
        /// <summary>
        /// These hold the results of the last check that ran. Each call overwrites them, and they
        /// are read only inside the method that sets them.
        /// </summary>
        private bool validaPoliza = false;
        private bool validaTelefono = false;
        private bool telConfirmado = false;
        private bool aceptoPoliticaPrivacidad;
        private Intent intent;
        private Activity activity;
        /// <summary>
        /// OnCheckedChanged toggles this dialog's positive button. It must be set before any
        /// checked change arrives, or GetButton is called on null.
        /// </summary>
        private Android.App.AlertDialog alertDialogTerminosCondiciones;
        /// <summary>
        /// ubicacion writes this field. If a lookup there throws, the value from an earlier call
        /// stays here and is returned.
        /// </summary>
        private Location location;
        public Validaciones(Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// Checks run in a fixed order: policy stored, then phone stored, then phone confirmed. The
        /// method stops at the first failure, so at most one dialog appears, and it returns true
        /// only when all three pass. Any exception, including one from reading configuration, is
        /// caught and ends in true.
        /// </summary>
        public bool validaciones()
        {
            try
            {
                IAplicacionConf appConf = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                validaPoliza = appConf.validaPoliza();
                AlertDialog.Builder builder = new AlertDialog.Builder(activity);
                builder.SetTitle(RecursosApp.Aviso);
                // The dialog is not cancelable, so it closes only through its button, which opens
                // the configuration screen.
                builder.SetCancelable(false);
                if (validaPoliza == false)
                {
                    builder.SetMessage(ConfApp.VALIDACION_POLIZA);
                    builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                    {
                        intent = new Intent(activity, typeof(ConfiguracionPolizaAgregar));
                        activity.StartActivity(intent);
                    });
                    builder.Show();
                    return false;
                }
                else
                {
                    validaTelefono = appConf.validaTelefono();
                    if (validaTelefono == false)
                    {
                        builder.SetMessage(ConfApp.VALIDACION_TELEFONO);
                        builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                        {
                            intent = new Intent(activity, typeof(ConfiguracionTelefonoAgregar));
                            activity.StartActivity(intent);
                        });
                        builder.Show();
                        return false;
                    }

                    // Confirmation is checked only once a phone number is stored. A stored but
                    // unconfirmed number sends the user to the token screen.
                    telConfirmado = appConf.confirmacionTelefono();
                    if (telConfirmado == false)
                    {
                        builder.SetMessage(ConfApp.VALIDACION_TEL_CONFIRMADO);
                        builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                        {
                            intent = new Intent(activity, typeof(ConfiguracionTelefonoConToken));
                            activity.StartActivity(intent);
                        });
                        builder.Show();
                        return false;
                    }

                    return true;
                }
            }
            catch (System.Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// async void: the caller cannot await the insert, and a failed insert is dropped here.
        /// </summary>
        public async void validacionesSinAccion()
        {
            IAplicacionConf appConf = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            try
            {
                await appConf.insertarAceptacionTerminosCondiciones();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs the same first step as validaciones but without a try block, so exceptions from
        /// AplicacionConf reach the caller.
        /// </summary>
        public bool validacionPoliza()
        {

            IAplicacionConf appConf = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            validaPoliza = appConf.validaPoliza();
            AlertDialog.Builder builder = new AlertDialog.Builder(activity);
            builder.SetTitle(RecursosApp.Aviso);
            builder.SetCancelable(false);
            if (validaPoliza == false)
            {
                builder.SetMessage(ConfApp.VALIDACION_POLIZA);
                builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                {
                    intent = new Intent(activity, typeof(ConfiguracionPolizaAgregar));
                    activity.StartActivity(intent);
                });
                builder.Show();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs only the phone steps of validaciones. This dialog omits SetCancelable(false), so
        /// the user can dismiss it without opening the configuration screen. Exceptions are
        /// swallowed and yield true.
        /// </summary>
        public bool validacionTelefono()
        {
            try
            {
                IAplicacionConf appConf = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                AlertDialog.Builder builder = new AlertDialog.Builder(activity);
                builder.SetTitle(RecursosApp.Aviso);
                validaTelefono = appConf.validaTelefono();
                if (validaTelefono == false)
                {
                    builder.SetMessage(ConfApp.VALIDACION_TELEFONO);
                    builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                    {
                        intent = new Intent(activity, typeof(ConfiguracionTelefonoAgregar));
                        activity.StartActivity(intent);
                    });
                    builder.Show();
                    return false;
                }

                telConfirmado = appConf.confirmacionTelefono();
                if (telConfirmado == false)
                {
                    builder.SetMessage(ConfApp.VALIDACION_TEL_CONFIRMADO);
                    builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                    {
                        intent = new Intent(activity, typeof(ConfiguracionTelefonoConToken));
                        activity.StartActivity(intent);
                    });
                    builder.Show();
                    return false;
                }
            }
            catch (System.Exception)
            {
            }
            return true;
        }


        /// <summary>
        /// Returns a cached fix only and never asks for a new one. Both the network and GPS
        /// providers must be enabled, or it returns null. The last known location is then tried
        /// from network, GPS and passive in that order, so a device with no cached fix also gets
        /// null.
        /// </summary>
        public Location ubicacion()
        {
            LocationManager locationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(LocationManager.NetworkProvider)) { return null; }
            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider)) { return null; }
            try
            {
                location = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);
                if (location == null)
                {
                    locationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
                    location = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                    if (location == null)
                    {
                        location = locationManager.GetLastKnownLocation(LocationManager.PassiveProvider);
                    }
                }
            }
            catch (System.Exception) { }

            if (location == null) { return null; }
            return location;
        }

        public bool existeInternet()
        {
            // ActiveNetworkInfo is null when there is no default network. A connection that is
            // still being set up counts as present here.
            ConnectivityManager connectivityManager = (ConnectivityManager)activity.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            if (activeConnection == null || !activeConnection.IsConnectedOrConnecting)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(activity);
                builder.SetTitle(RecursosApp.Informacion);
                builder.SetMessage(RecursosApp.MensajeSinInternet);
                builder.SetCancelable(false);
                // The button only closes the dialog; the caller has already received false.
                builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                {
                    return;
                });
                builder.Show();
                return false;
            }

            return true;
        }

        public bool gpsHabilitado()
        {
            // The application context is enough for the service lookup, but the dialog below uses
            // the activity, because a dialog needs a window.
            LocationManager locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(activity);
                builder.SetTitle(RecursosApp.Informacion);
                builder.SetMessage(RecursosApp.MensajeNoGPS);
                builder.SetCancelable(false);
                // The button opens the system location settings. The method has already returned
                // false, so the caller must check again once the user comes back.
                builder.SetPositiveButton(RecursosApp.Aceptar, (sender, e) =>
                {
                    activity.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                });
                builder.Show();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Below API 23, permissions are granted at install, so nothing is requested. Otherwise, if
        /// fine location, external-storage write or phone call is not granted, it requests coarse
        /// location, fine location and phone call with code 2001. The answer arrives later in the
        /// activity's callback, and this method does not wait for it.
        /// </summary>
        public void GetLocationPermissionAsync()
        {
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return;
            }
            try
            {
                string[] PermissionsLocation =
                         {
                               Android.Manifest.Permission.AccessCoarseLocation,
                               Android.Manifest.Permission.AccessFineLocation
                               ,Android.Manifest.Permission.CallPhone
                        };

                if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted || ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.WriteExternalStorage) != global::Android.Content.PM.Permission.Granted
                                                                                                                 || ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.CallPhone) != global::Android.Content.PM.Permission.Granted)
                {
                    // A request is made whether or not Android reports a rationale should be
                    // shown; on a first-ever request that is false.
                    activity.RequestPermissions(PermissionsLocation, validation_gps);

                    if (activity.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage))
                    {
                        activity.RequestPermissions(PermissionsLocation, validation_gps);
                    }

                    return;
                }
                return;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only a null or empty Nombre fails; a name of whitespace passes. The button opens the
        /// policy edit screen with the whole policy serialized to JSON under the extra "object". A
        /// null poliza throws on the first line.
        /// </summary>
        public bool polizaNombreAsign(Poliza poliza)
        {
            if (string.IsNullOrEmpty(poliza.Nombre))
            {
                //validacion dialog cuando la poliza no tiene nombre de conductor
                AlertDialog.Builder builder = new AlertDialog.Builder(activity);
                builder.SetTitle("Información");
                builder.SetMessage("Asigne un nombre de conductor a la póliza");
                builder.SetCancelable(false);
                builder.SetPositiveButton("Aceptar", (sender, e) =>
                {
                    intent = new Intent(activity, typeof(ConfiguracionPolizaEditar));
                    intent.PutExtra("object", JsonConvert.SerializeObject(poliza));
                    activity.StartActivity(intent);
                });
                builder.Show();
                return false;
            }
            return true;
        }

        public int getPermissiongGPSCode()
        {
            return validation_gps;
        }
        /// <summary>
        /// Only the GPS provider is considered, so a device with network location alone still gets
        /// Disable.
        /// </summary>
        public ProviderVal isProviderEnabled()
        {
            LocationManager locationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                return ProviderVal.Disable;
            }
            return ProviderVal.Enable;
        }

        /// <summary>
        /// Below API 23 it reports Enable at once. Otherwise it wires textView to request location
        /// permission when clicked and leaves it invisible. It reports only whether fine location
        /// is granted and requests nothing itself.
        /// </summary>
        public PermissionVal permissionGps(TextView textView)
        {
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return PermissionVal.Enable;
            }

            textView.Text = RecursosApp.ValidationGPSPermission;
            textView.Visibility = ViewStates.Visible;
            textView.Visibility = ViewStates.Invisible;

            textView.Click += delegate
            {
                requestedGPSPermission();
            };

            string[] PermissionsLocation =
                  {
                               Android.Manifest.Permission.AccessCoarseLocation,
                               Android.Manifest.Permission.AccessFineLocation
                        };
            if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
            {
                activity.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation);
                return PermissionVal.Denied;
            }

            return PermissionVal.Enable;
        }

        /// <summary>
        /// Unlike permissionGps, a missing phone-call permission is requested right away with code
        /// 2002. Denied is returned before the user answers.
        /// </summary>
        public PermissionVal permissionPhone()
        {
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return PermissionVal.Enable;
            }
            string[] PermissionsLocation =
                  {
                               Android.Manifest.Permission.CallPhone
                        };
            if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.CallPhone) != global::Android.Content.PM.Permission.Granted)
            {
                activity.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.CallPhone);
                activity.RequestPermissions(PermissionsLocation, validation_phone);
                return PermissionVal.Denied;
            }
            return PermissionVal.Enable;
        }

        /// <summary>
        /// This is a pure check with no UI; only fine location decides the result.
        /// </summary>
        public PermissionVal isPermissionGps()
        {
            global::Android.OS.BuildVersionCodes vercode = Build.VERSION.SdkInt;
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return PermissionVal.Enable;
            }

            string[] PermissionsLocation =
                  {
                               Android.Manifest.Permission.AccessCoarseLocation,
                               Android.Manifest.Permission.AccessFineLocation
                        };
            if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
            {
                return PermissionVal.Denied;
            }
            return PermissionVal.Enable;
        }

        /// <summary>
        /// Returns true whether or not a request was made, so the value does not mean the
        /// permission is granted. The outcome arrives later under code 2001.
        /// </summary>
        public bool requestedGPSPermission()
        {
            string[] PermissionsLocation =
                          {
                               Android.Manifest.Permission.AccessCoarseLocation,
                               Android.Manifest.Permission.AccessFineLocation
                        };
            if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
            {
                activity.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation);
                activity.RequestPermissions(PermissionsLocation, validation_gps);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Follows the same pattern as requestedGPSPermission for the phone-call permission, using
        /// code 2002.
        /// </summary>
        public bool requestedPhonePermission()
        {
            string[] PermissionsLocation =
                          {
                               Android.Manifest.Permission.CallPhone
                        };
            if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.CallPhone) != global::Android.Content.PM.Permission.Granted)
            {
                activity.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.CallPhone);
                activity.RequestPermissions(PermissionsLocation, validation_phone);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Invisible rather than Gone keeps the button's space, so the dialog layout does not shift
        /// as the box is toggled. The positive button can be pressed only while the box is checked.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            if (isChecked)
            {
                alertDialogTerminosCondiciones.GetButton((int)DialogButtonType.Positive).Visibility = ViewStates.Visible;
            }
            else
            {
                alertDialogTerminosCondiciones.GetButton((int)DialogButtonType.Positive).Visibility = ViewStates.Invisible;
            }
        }
    }
}
