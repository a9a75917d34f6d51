/*
 * Shows a map with the user's position and a second marker, and checks the distance between them.
 * iniciar must run first: it creates validaciones, reads the user location and adds a MapFragment
 * whose async OnMapReady callback stores the map and places both markers. addMarker then redraws
 * both markers, fits the camera to the two points and hands the distance check to
 * CalcularDistancia. UsuarioLocation switches the button and layout between permission prompts and
 * the map, and polls every two seconds while no location is available.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Locations;
using Android.Util;
using Android.Views;
using DormeVel.Modelo;
using System;
using System.Threading.Tasks;

using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;

namespace DormeVel.Droid
{

    public class MapaEmergencia: Java.Lang.Object, IOnMapReadyCallback
       
    {
        private AndroidX.Fragment.App.Fragment EmergenciaReporteMapFragment;
        GoogleMap googleMap;
        /// <summary>
        /// User position used for the user marker; it is set in OnMapReady, posicionUsuario and
        /// UsuarioLocation.
        /// </summary>
        LatLng marker;
        AppCompatActivity activity;
        /// <summary>
        /// Both stay 0 until a location is read, so OnMapReady centres on (0, 0) if no location has
        /// been read by then.
        /// </summary>
        public double UsuarioLatitude, UsuarioLonguitude;
        CalcularDistancia calcularDistancia;
        Marker markerAjustador, markerUbicacion;
        PrefManager prefManager;
        Validaciones validaciones;
        Button button;
        LinearLayout relative;
        AndroidX.Fragment.App.FragmentManager fragmentManager;
        LatLng markerPosicion;
        public MapaEmergencia(AndroidX.Fragment.App.Fragment EmergenciaReporteMapFragment, AppCompatActivity activity, Button button, LinearLayout relative, AndroidX.Fragment.App.FragmentManager fragmentManager)
        {
            this.EmergenciaReporteMapFragment = EmergenciaReporteMapFragment;
            this.activity = activity;
            this.button = button;
            this.relative = relative;
            prefManager = new PrefManager(this.activity);
            this.fragmentManager = fragmentManager;
        }
        public void iniciar()
        {
            validaciones = new Validaciones(activity);
            // googleMap stays null until OnMapReady, so once the map is ready, later calls add no
            // second fragment.
            if (googleMap == null)
            {
                UsuarioLocation();
                MapFragment mapFragment = MapFragment.NewInstance();
                // Uses the activity's platform FragmentManager, not the AndroidX one passed to the
                // constructor, and places the fragment in Resource.Id.map.
                activity.FragmentManager.BeginTransaction().Add(Resource.Id.map, mapFragment, "map_fragment").Commit();               
                mapFragment.GetMapAsync(this);
                              
            }
        }
        public bool addMarker(double lat, double lon, int disWidth, double metros)
        {
            if (googleMap == null)
            {
                // False here means the map is not ready yet, which looks the same to the caller as
                // the distance check returning false.
                return false;
            }
            LatLng markerAjustador = new LatLng(lat, lon);
            
            if (this.markerAjustador != null)
            {
                // Clear removes every marker, so the Remove calls after it act on markers already
                // gone from the map; after OnMapReady this.markerAjustador is never null, so this
                // branch always runs.
                googleMap.Clear();
                (this.markerAjustador).Remove();

            }
            if (markerUbicacion != null)
            {
                markerUbicacion.Remove();
            }
            
            this.markerUbicacion = googleMap.AddMarker(
                    new MarkerOptions().SetTitle(ResX.RecursosApp.Ubicacion).SetPosition(marker));
            this.markerAjustador = googleMap.AddMarker(
                    new MarkerOptions().SetTitle(ResX.RecursosApp.Ajustador).SetPosition(markerAjustador).SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ubicacion)));
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            builder.Include(new LatLng(UsuarioLatitude, UsuarioLonguitude));
            builder.Include(markerAjustador);
            LatLngBounds bounds = builder.Build();
            // 10% of the display width in integer arithmetic: disWidth 1080 gives 1080 * 10 / 100
            // = 108 pixels.
            int padding = (disWidth * 10 / 100); // offset from edges of the map in pixels
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, padding));
            calcularDistancia = new CalcularDistancia();
            // The result is whatever CalcularDistancia.metros reports for the two points and the
            // metros threshold.
            return calcularDistancia.metros(UsuarioLatitude, UsuarioLonguitude,lat,lon, metros);
            
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
            this.googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
            this.markerUbicacion = googleMap.AddMarker(
                    new MarkerOptions().SetTitle(ResX.RecursosApp.Ubicacion).SetPosition(marker));
            // Placeholder at (0, 0) with the user title; addMarker replaces it with the real
            // position and icon.
            this.markerAjustador = googleMap.AddMarker(
                    new MarkerOptions().SetTitle(ResX.RecursosApp.Ubicacion).SetPosition(new LatLng(0, 0)));
        }
        public void limiparMapar()
        {
            if (googleMap != null)
            {
                try
                {
                    // Any exception from Clear is swallowed.
                    googleMap.Clear();
                }
                catch (System.Exception)
                {
                   
                }
                
            }
        }
        public void posicionUsuario()
        {
            // If no location is available, UsuarioLocation returns early and marker is rebuilt
            // from the previous coordinates.
            UsuarioLocation();
            marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
        }

        public void UsuarioLocation()
        {
            relative.Visibility = ViewStates.Visible;
            // Requires iniciar to have run, since validaciones is only created there.
            if (validaciones.isPermissionGps() != DormeVel.Modelo.Validacion.PermissionVal.GRANTED)
            {
                button.Text = ResX.RecursosApp.ValidationGPSPermission;
                button.Visibility = ViewStates.Visible;
                this.relative.Visibility = ViewStates.Invisible;
                this.button.Click += (o, e) =>
                {
                    // Opens this app's system settings page, addressed by a "package:" URI built
                    // from the app's package name.
                    Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                    activity.StartActivity(new Intent(intent));
                };
            }
            else if ((validaciones.isProviderEnabled() == DormeVel.Modelo.Validacion.ProviderVal.GPS_PROVIDER_NOT_SET))
            {
                button.Text = ResX.RecursosApp.ValidationLocationPermission;
                button.Visibility = ViewStates.Visible;
                relative.Visibility = ViewStates.Invisible;
            }
            else
            {
                // activity must be a MainActivity, since its locationQM supplies the position.
                var location = ((MainActivity) activity).locationQM.getLocation();
                if(location == null)
                {
                    // No fix yet: polling starts, and UsuarioLocation runs again with all its
                    // checks once a location arrives.
                    activity.RunOnUiThread(new System.Action(listenerThread));
                    return;
                }
                this.UsuarioLatitude = location.Latitude;
                this.UsuarioLonguitude = location.Longitude;
                this.button.Text = ResX.RecursosApp.SeguirAjustador;
                if (this.googleMap != null)
                {
                    marker = null;
                    marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                    this.googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                }
            }
        }

        /// <summary>
        /// Checks getLocation every 2 seconds; awaiting Task.Delay leaves the UI thread free
        /// between tries, and the loop ends only when a location is returned.
        /// </summary>
        private async void listenerThread()
        {
            Location location=null;
            while (location==null)
            {
                location = ((MainActivity)activity).locationQM.getLocation();
                if (location != null)
                {
                    UsuarioLocation();
                    break;
                }
                await Task.Delay(2000);
            }

        }

        public String getLatitudeUsuario()
        {
            // ToString follows the current culture; replacing commas gives a dot decimal, so 19,43
            // becomes 19.43.
            return UsuarioLatitude.ToString().Replace(",", ".");
        }
        public String getLongitudeUsuario()
        {
            return UsuarioLonguitude.ToString().Replace(",", ".");
        }
    }
}
