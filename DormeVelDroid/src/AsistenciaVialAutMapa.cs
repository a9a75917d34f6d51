/*
 * Lets the user place two points on a Google map, where the vehicle is and where the tow truck
 * should take it, then reverse-geocodes both, asks for confirmation and hands them with the policy
 * to AsistenciaVialAutGrua. OnMapReady seeds both points from the incoming coordinates. The
 * toggles activarPosUsuario and activarPosGrua switch a point between fixed and editing; while a
 * point is being edited, a centre pin overlays the map and OnCameraChange writes the camera target
 * into that point. The tow point can also come from the address box: Place Autocomplete fills
 * suggestions, and geocoding the chosen one fixes the tow there. Once both points are fixed the
 * camera is fitted to show them together, and the tow screen's result or a cancel is returned to
 * the caller through finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;

using Newtonsoft.Json;
using DormeVel.Droid.Utils;
using DormeVel.Rest;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Location;
using AndroidX.AppCompat.Widget;
using Android.Runtime;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace DormeVel.Droid
{
    /// <summary>
    /// Portrait-only activity. OnCreate reads the policy JSON from "objectPoliza" and the start
    /// coordinates as strings from "latitud" and "longitud".
    /// </summary>
    [Android.App.Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AsistenciaVialAutMapa : AppCompatActivity,
        IOnMapReadyCallback, GoogleMap.IOnCameraChangeListener
    {
        /// <summary>
        /// Policy deserialized from the incoming intent; its Alias titles a menu item and it is
        /// serialized again for the tow screen.
        /// </summary>
        DormeVel.Modelo.Configuracion.Poliza plz;

        LinearLayout main_screen;
        RelativeLayout RelativeMapContent;
        ImageView pinCar;
        ImageView pinTruck;
        TextView asistenciaMiUbicacion;
        AutoCompleteTextView asistenciaBuscarDireccion;
        Button BtnReportar;
        FloatingActionButton AsistenciaMiPosicion;

        public ScaleGestureDetector scaleGestureDetector;
        /// <summary>
        /// Start coordinates parsed from the intent extras; OnMapReady seeds both map points from
        /// them.
        /// </summary>
        double UbicacionLatitude;
        double UbicacionLonguitude;

        /// <summary>
        /// The vehicle point and the tow destination point. Both start at the same coordinates and
        /// are then moved by OnCameraChange while their mode is active, or set directly by the
        /// address search for the tow.
        /// </summary>
        LatLng latlngMiUbicacion;
        LatLng latlngGrua;
        Marker markerMiUbicacion;
        Marker markerGrua;
        /// <summary>
        /// Zoom level used by every camera move here that sets a zoom.
        /// </summary>
        public static int marker_zooom = 18;
        String txtMiUbicacion = DormeVel.ResX.RecursosApp.AVPIN;
        String txtGrua = DormeVel.ResX.RecursosApp.AVDestinoGrua;

        /// <summary>
        /// gruaActivo and usuarioActivo pick which point follows the camera, and at most one is
        /// true at a time because every toggle sets both. ubicacionFijada and gruaFijada mark a
        /// point as confirmed, and Continue needs both. The start state has the vehicle confirmed
        /// and the tow being placed.
        /// </summary>
        bool gruaActivo = true;
        bool ubicacionFijada = true;
        bool usuarioActivo = false;

        GoogleMap googleMap;
        SupportMapFragment mapFragment;
        Boolean gruaFijada = false;

        public GoogleMap getMap() { return googleMap; }
        public TextView getAsistenciaButton() { return asistenciaMiUbicacion; }
        public AutoCompleteTextView getBuscarDireccion() { return asistenciaBuscarDireccion; }
        public Button getContiunar() { return BtnReportar; }
        public FloatingActionButton getMiPosicion() { return AsistenciaMiPosicion; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The policy is deserialized from this string, and double.Parse below throws on a null
            // latitude or longitude, so all three extras are needed.
            var obj = Intent.GetStringExtra("objectPoliza");

            var lat = Intent.GetStringExtra("latitud");
            var lon = Intent.GetStringExtra("longitud");

            SetContentView(Resource.Layout.mapa_asistencia_autd);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarAV);

            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = DormeVel.ResX.RecursosApp.AVGruaMapaTitulo;

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            plz = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(obj);

            // Supplies the device location for the my-position button.
            Validaciones validaciones = new Validaciones(this);

            main_screen = (LinearLayout)FindViewById(Resource.Id.main_content);
            RelativeMapContent = (RelativeLayout)FindViewById(Resource.Id.RelativeMapContent);

            pinCar = (ImageView)FindViewById(Resource.Id.asistenciaPinCar);
            pinTruck = (ImageView)FindViewById(Resource.Id.asistenciaPinTruck);
            asistenciaMiUbicacion = (TextView)FindViewById(Resource.Id.PABuscarUbicacion);
            asistenciaBuscarDireccion = (AutoCompleteTextView)FindViewById(Resource.Id.PADireccion);
            AsistenciaMiPosicion = (FloatingActionButton)FindViewById(Resource.Id.PAMiPosicion);
            BtnReportar = (Button)FindViewById(Resource.Id.PAMiPosicionContinuar);

            // Both centre pins are decoded at 80x80 from drawables; the toggles make at most one
            // of them visible.
            pinCar.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.pin_caravont, 80, 80));
            pinTruck.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.pin_truck, 80, 80));

            asistenciaMiUbicacion.Text = DormeVel.ResX.RecursosApp.AVModUbicacionVehiculo;
            asistenciaBuscarDireccion.Hint = DormeVel.ResX.RecursosApp.AVFijarGrua;

            UbicacionLatitude=double.Parse(lat);
            UbicacionLonguitude=double.Parse(lon);

            // Recentres the map on the device location. Because OnCameraChange follows the camera,
            // this also moves whichever point is being edited. A null location leaves the map as
            // it is.
            AsistenciaMiPosicion.Click += delegate
            {
                var ubicacion = validaciones.ubicacion();
                if (ubicacion == null) { return; }
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(ubicacion.Latitude, ubicacion.Longitude), marker_zooom));
            };
            BtnReportar.Text = DormeVel.ResX.RecursosApp.AVContiunar;

            // Continue is refused with a notice until both points are fixed; otherwise the
            // addresses are looked up and confirmed.
            BtnReportar.Click += async delegate
            {
                if (!ubicacionFijada || !gruaFijada)
                {
                    new Alert().Aviso(DormeVel.ResX.RecursosApp.AVValPuntos, this).Show();
                    return;
                }

                await confirmarPosicionGruaAsync();
            };

            var fm = SupportFragmentManager;
            mapFragment = fm.FindFragmentById(Resource.Id.map) as SupportMapFragment;
            // When the layout holds no map fragment, one is added under Resource.Id.map. Pending
            // transactions run at once so the fragment is attached before GetMapAsync.
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                FragmentTransaction ft = fm.BeginTransaction();
                ft.Add(Resource.Id.map, mapFragment, "mapFragment");
                ft.Commit();
                fm.ExecutePendingTransactions();
            }

            // OnMapReady runs later and creates the markers and points that the click handlers
            // below work on, so those handlers depend on it having run.
            mapFragment.GetMapAsync(this);

            asistenciaMiUbicacion.Click += delegate {
                activarPosUsuario();
            };

            asistenciaBuscarDireccion.Clickable = true;
            // Tapping the search box toggles tow placement, as the label above does for the
            // vehicle point.
            asistenciaBuscarDireccion.Click += delegate { activarPosGrua(false); };

            initBuscador();
        }

        /// <summary>
        /// Reverse-geocodes both points and stops with a notice if either lookup is empty or "no".
        /// Otherwise it shows a Yes/No dialog listing both addresses, and only Yes moves on to the
        /// tow screen.
        /// </summary>
        async Task confirmarPosicionGruaAsync()
        {
            var progress = new AlertLoading(this);
            progress.loading();

            // Commas are replaced with dots so the coordinates keep a dot separator under cultures
            // that format doubles with a comma; for example -12,0464 becomes -12.0464.
            var direccinUsuario = await new Geocode().Direccion(latlngMiUbicacion.Latitude.ToString().Replace(",", "."), latlngMiUbicacion.Longitude.ToString().Replace(",", "."));
            var direccionGrua = await new Geocode().Direccion(latlngGrua.Latitude.ToString().Replace(",", "."), latlngGrua.Longitude.ToString().Replace(",", "."));


            if (string.IsNullOrEmpty(direccinUsuario) || string.IsNullOrEmpty(direccionGrua))
            {
                new Alert().Aviso(DormeVel.ResX.RecursosApp.AVValGoogleGeo, this).Show();
                await progress.Dismiss();
                return;
            }

            // A "no" answer for either point gets a different notice than an empty one.
            if (direccinUsuario.Equals("no") || direccionGrua.Equals("no"))
            {
                new Alert().Aviso(DormeVel.ResX.RecursosApp.AVValMexico2, this).Show();
                await progress.Dismiss();
                return;
            }

            Alert builder = new Alert();

            var alertDialogBuilder = builder.personalizable(DormeVel.ResX.RecursosApp.Aviso, DormeVel.ResX.RecursosApp.AVValMensajeVehiculo + " " + direccinUsuario + "\n\r"+DormeVel.ResX.RecursosApp.AVValMensajeGrua+" "+direccionGrua+"\n\r"+DormeVel.ResX.RecursosApp.AVValMensajeConfirmacion, this);
            alertDialogBuilder.SetNegativeButton(DormeVel.ResX.RecursosApp.ConfirmacionNo,
                (senderAlert, args) =>
                {
                    // No just closes the dialog and leaves both points as they are.
                    return;
                });
            alertDialogBuilder.SetPositiveButton(DormeVel.ResX.RecursosApp.ConfirmacionSi,
                (senderAlert, args) =>
                {
                    terminarpPosicionGrua();
                });
            builder.showPersonalizable(alertDialogBuilder, 18);

            // The loading indicator is dismissed right after the dialog is shown; the dialog stays
            // up waiting for Yes or No.
            await progress.Dismiss();

        }

        /// <summary>
        /// Starts the tow screen with the policy, both points as JSON and each coordinate as a
        /// string. Request code 1 is the one OnActivityResult matches.
        /// </summary>
        void terminarpPosicionGrua() {
            Intent i = new Intent(this, typeof(AsistenciaVialAutGrua));
            i.PutExtra("poliza", Newtonsoft.Json.JsonConvert.SerializeObject(plz));
            i.PutExtra("miUbicacion", Newtonsoft.Json.JsonConvert.SerializeObject(latlngMiUbicacion));
            i.PutExtra("gruaUbicacion", Newtonsoft.Json.JsonConvert.SerializeObject(latlngGrua));
            i.PutExtra("latUbicacion", latlngMiUbicacion.Latitude.ToString());
            i.PutExtra("longUbicacion", latlngMiUbicacion.Longitude.ToString());
            i.PutExtra("latGrua", latlngGrua.Latitude.ToString());
            i.PutExtra("lonGrua", latlngGrua.Longitude.ToString());
            StartActivityForResult(i, 1);
        }

        /// <summary>
        /// Toggles the vehicle point between fixed and editing. Before either branch, the tow
        /// marker is recreated at latlngGrua and shown with its info window.
        /// </summary>
        void activarPosUsuario()
        {
            markerGrua.Remove();
            markerGrua = googleMap.AddMarker(new MarkerOptions()
            .SetTitle(txtGrua)
            .SetPosition(latlngGrua)
            .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_truck)));
            markerGrua.ShowInfoWindow();
            markerGrua.Visible = true;

            // While editing, this fixes the vehicle at the last camera target, hides both pins and
            // redraws the car marker. When the tow is also fixed, it fits both points in view.
            if (!ubicacionFijada)
            {
                asistenciaMiUbicacion.Text = DormeVel.ResX.RecursosApp.AVModUbicacionVehiculo;
                ubicacionFijada = true;
                usuarioActivo = false;
                gruaActivo = false;

                markerMiUbicacion.Remove();
                markerMiUbicacion = googleMap.AddMarker(new MarkerOptions()
                .SetTitle(txtGrua)
                .SetPosition(latlngMiUbicacion)
                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_car)));
                markerMiUbicacion.Visible = true;

                pinTruck.Visibility = ViewStates.Gone;
                pinCar.Visibility = ViewStates.Gone;
                if (gruaFijada && ubicacionFijada) { ajustarDistancia(); }
            }
            else
            {
                // Starts editing: the car marker is hidden behind the centre car pin and the
                // camera jumps to the vehicle point, so later camera changes move
                // latlngMiUbicacion.
                ubicacionFijada = false;
                asistenciaMiUbicacion.Text = DormeVel.ResX.RecursosApp.AVFijarUbicación;

                markerMiUbicacion.Visible = false;
                usuarioActivo = true;
                gruaActivo = false;

                pinTruck.Visibility = ViewStates.Gone;
                pinCar.Visibility = ViewStates.Visible;
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlngMiUbicacion, marker_zooom));
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Toggles the tow point in the same way. On both branches the car marker is first redrawn,
        /// shown and given its info window.
        /// </summary>
        void activarPosGrua(bool autolooked)
        {
            markerMiUbicacion.Remove();
            markerMiUbicacion = googleMap.AddMarker(new MarkerOptions()
            .SetTitle(txtMiUbicacion)
            .SetPosition(latlngMiUbicacion)
            .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_car)));
            markerMiUbicacion.Visible = true;
            markerMiUbicacion.ShowInfoWindow();

            // While the tow is being edited, this fixes it where the camera left it and, when the
            // vehicle is fixed too, fits both points in view.
            if (!gruaFijada)
            {
                asistenciaBuscarDireccion.Hint = DormeVel.ResX.RecursosApp.AVModGrua;
                gruaFijada = true;
                usuarioActivo = false;
                gruaActivo = false;

                markerGrua.Remove();
                markerGrua = googleMap.AddMarker(new MarkerOptions()
                .SetTitle(txtGrua)
                .SetPosition(latlngGrua)
                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_truck)));
                markerGrua.Visible = true;

                pinTruck.Visibility = ViewStates.Gone;
                pinCar.Visibility = ViewStates.Gone;
                if (gruaFijada && ubicacionFijada) { ajustarDistancia(); }
            }
            else
            {
                // Starts editing the tow: its marker is hidden and the truck pin marks the centre.
                // The camera does not move, so the tow point takes the current camera target on
                // the next change.
                asistenciaBuscarDireccion.Hint = DormeVel.ResX.RecursosApp.AVFijarGrua;

                gruaFijada = false;
                usuarioActivo = false;
                gruaActivo = true;


                markerGrua.Visible = false;
                pinTruck.Visibility = ViewStates.Visible;
                pinCar.Visibility = ViewStates.Gone;
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Runs once the map is available. It seeds both points, draws the car marker visible and
        /// the truck marker hidden, and starts in tow-placement mode.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            latlngMiUbicacion = new LatLng(UbicacionLatitude, UbicacionLonguitude);
            latlngGrua = new LatLng(UbicacionLatitude, UbicacionLonguitude);


            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlngMiUbicacion, marker_zooom));

            markerMiUbicacion = googleMap.AddMarker(new MarkerOptions()
                .SetTitle(txtMiUbicacion)
                .SetPosition(latlngMiUbicacion)
                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_car)));
            markerGrua = googleMap.AddMarker(new MarkerOptions()
                .SetTitle(txtGrua)
                .SetPosition(new LatLng(UbicacionLatitude, UbicacionLonguitude))
                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_truck)));

            gruaActivo = true;

            markerMiUbicacion.ShowInfoWindow();
            markerMiUbicacion.Visible = true;
            markerGrua.Visible = false;


            pinCar.Visibility = ViewStates.Gone;
            // Shifts the camera north by 0.0005 degrees of latitude, about 55 m (for example -12.0
            // becomes -11.9995), without changing the zoom.
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(UbicacionLatitude + 0.0005, UbicacionLonguitude)));

            // From here on, each camera move reports to OnCameraChange.
            googleMap.SetOnCameraChangeListener(this);
            var listener = new ScaleGestureListener(googleMap);
            scaleGestureDetector = new ScaleGestureDetector(this, listener);
        }

        /// <summary>
        /// Copies the camera target into the point under edit, checking gruaActivo first. When
        /// neither flag is set, for instance after ajustarDistancia fits two fixed points, no point
        /// moves.
        /// </summary>
        public void OnCameraChange(CameraPosition position)
        {
            if (gruaActivo) { latlngGrua = position.Target; return; }
            if (usuarioActivo) { latlngMiUbicacion = position.Target; return; }
            System.Console.WriteLine("ni grua ni usuario activo");
        }

        public void initBuscador()
        {
            // Choosing a suggestion geocodes it and fixes the tow there through
            // AutoCompleteOption_Click.
            asistenciaBuscarDireccion.ItemClick += AutoCompleteOption_Click;

            // Each keystroke requests Place Autocomplete predictions limited to Peru, and the
            // dropdown adapter is rebuilt from the descriptions.
            asistenciaBuscarDireccion.TextChanged += async (s, e) =>
                        {
                            try
                            {
                                autoCompleteOptions = await fnDownloadString(strAutoCompleteGoogleApi + System.Uri.EscapeDataString(asistenciaBuscarDireccion.Text) + "&key=" + strGoogleApiKey + "&sensor=false&components=country:PE");
                                // fnDownloadString returns the text "Exception" for any failed
                                // download; that case shows a Maps error toast and leaves the old
                                // suggestions.
                                if (autoCompleteOptions == "Exception")
                                {
                                    Toast.MakeText(this, DormeVel.ResX.RecursosApp.AVMensajeErrorMaps, ToastLength.Short).Show();
                                    return;
                                }

                                objMapClass = JsonConvert.DeserializeObject<GoogleMapPlaceClass>(autoCompleteOptions);
                                // The array is sized to the prediction count and filled in order,
                                // so index ends equal to that count. An empty prediction list
                                // gives an empty dropdown.
                                strPredictiveText = new string[objMapClass.predictions.Count];
                                index = 0;
                                foreach (var item in objMapClass.predictions)
                                {

                                    strPredictiveText[index] = item.description;
                                    index = index + 1;
                                }

                                adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, strPredictiveText);
                                asistenciaBuscarDireccion.Adapter = adapter;
                                GC.Collect();
                            }
                            catch
                            {
                                // A parse or adapter error shows a location toast instead of
                                // leaving the handler with an exception.
                                Toast.MakeText(this, DormeVel.ResX.RecursosApp.AVMensajeUbicacion, ToastLength.Short).Show();
                            }


                        };

        }

        /// <summary>
        /// Hides the keyboard, then geocodes the text now in the box (the chosen suggestion)
        /// restricted to Peru. The first result's location goes to updateCameraPosition.
        /// </summary>
        private async void AutoCompleteOption_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(asistenciaBuscarDireccion.WindowToken, HideSoftInputFlags.NotAlways);

            // An empty box does nothing beyond hiding the keyboard.
            if (asistenciaBuscarDireccion.Text != string.Empty)
            {
                StringBuilder uriBuilder = new StringBuilder();
                uriBuilder.Append(strGeoCodingUrl)
                    .Append("?address=").Append(asistenciaBuscarDireccion.Text).Append("&sensor=false&components=country:PE");

                string strGeoCode = await fnDownloadString(uriBuilder.ToString());

                if (strGeoCode == "Exception")
                {
                    Toast.MakeText(this, DormeVel.ResX.RecursosApp.AVMensajeUbicacion, ToastLength.Short).Show();
                    return;
                }
                objGeoCodeJSONClass = JsonConvert.DeserializeObject<GeoCodeJSONClass>(strGeoCode);
                LatLng latLng = new LatLng(objGeoCodeJSONClass.results[0].geometry.location.lat, objGeoCodeJSONClass.results[0].geometry.location.lng);
                updateCameraPosition(latLng);

                System.GC.Collect();
            }
        }

        /// <summary>
        /// The Maps base address can be overridden with the DORMEVEL_MAPS_URL environment variable;
        /// otherwise the public Google host is used. The autocomplete address ends in input= so the
        /// escaped text is appended directly.
        /// </summary>
        static readonly string strAutoCompleteGoogleApi = (System.Environment.GetEnvironmentVariable("DORMEVEL_MAPS_URL") ?? "https://maps.googleapis.com") + "/maps/api/place/autocomplete/json?input=";
        const string strGoogleApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        static readonly string strGeoCodingUrl = (System.Environment.GetEnvironmentVariable("DORMEVEL_MAPS_URL") ?? "https://maps.googleapis.com") + "/maps/api/geocode/json";
        /// <summary>
        /// Suggestion state shared with the TextChanged handler; each keystroke replaces it.
        /// </summary>
        ArrayAdapter adapter;
        GoogleMapPlaceClass objMapClass;
        GeoCodeJSONClass objGeoCodeJSONClass;
        string autoCompleteOptions;
        string[] strPredictiveText;
        int index = 0;
        private void MarkOnMap(string title, LatLng pos)
        {
            // Adds the marker from the UI thread, so the method can be called from a background
            // continuation.
            RunOnUiThread(() =>
            {
                MarkerOptions markerOption = new MarkerOptions();
                markerOption.SetTitle(title);
                markerOption.SetPosition(pos);
                googleMap.AddMarker(markerOption);
            });
        }

        /// <summary>
        /// Fixes the tow at pos. It animates the camera there, stores pos directly and clears both
        /// active flags, so the camera changes from the animation cannot overwrite either point. It
        /// then redraws the truck marker, hides both pins and fits both points when the vehicle is
        /// fixed.
        /// </summary>
        private void updateCameraPosition(LatLng pos)
        {
            var cameraPos = CameraPosition.InvokeBuilder();
            cameraPos.Target(pos);
            cameraPos.Zoom(marker_zooom);
            CameraUpdate update = CameraUpdateFactory.NewCameraPosition(cameraPos.Build());
            googleMap.AnimateCamera(update);
            latlngGrua = pos;

            asistenciaBuscarDireccion.Hint = DormeVel.ResX.RecursosApp.AVModGrua;

            gruaFijada = true;
            usuarioActivo = false;
            gruaActivo = false;

            markerGrua.Remove();
            markerGrua = googleMap.AddMarker(new MarkerOptions()
            .SetTitle(txtGrua)
            .SetPosition(pos)
            .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.marker_truck)));
            markerGrua.ShowInfoWindow();
            markerGrua.Visible = true;
            pinTruck.Visibility = ViewStates.Gone;
            pinCar.Visibility = ViewStates.Gone;
            if (gruaFijada && ubicacionFijada) { ajustarDistancia(); }
        }

        /// <summary>
        /// Fits both points on screen. Every caller fixes a point and clears both active flags
        /// first, so these camera moves leave latlngGrua and latlngMiUbicacion unchanged.
        /// </summary>
        void ajustarDistancia() {

            // CurrentFocus is null when no view has focus; then there is no keyboard to hide.
            View view = this.CurrentFocus;
            InputMethodManager inputMethodManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            
            if (view != null) inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            // The first move centres the tow point, and the bounds move below then replaces that
            // view.
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlngGrua, marker_zooom));
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            builder.Include(latlngGrua);
            builder.Include(latlngMiUbicacion);
            LatLngBounds bounds = builder.Build();

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int height = displayMetrics.HeightPixels;
            int width = displayMetrics.WidthPixels;
            // The bounds area is the screen height less eight times the search box height. For
            // example, 1920 px with a 120 px box leaves 960 px. This holds when the box has a
            // fixed pixel height.
            int heightBounds = height- ((int)asistenciaBuscarDireccion.LayoutParameters.Height*8);
            
            // A padding of 50 px keeps both markers off the edges of the width by heightBounds
            // area.
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, width, heightBounds, 50));
        }

        //function to download data from web
        private async Task<string> fnDownloadString(string strUri)
        {
            MyWebClient webClient = new MyWebClient();
            // On any failure the caller receives the literal "Exception" instead of JSON, and both
            // callers test for it. The client is disposed in finally on both paths.
            try
            {
                var json = await webClient.DownloadStringTaskAsync(new Uri(strUri));
                Console.WriteLine(json);
                
                return json;
            }
            catch
            {
                var json = "Exception";
                return json;
            }
            finally
            {
                webClient.Dispose();
                webClient = null;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            this.MenuInflater.Inflate(Resource.Menu.menuvalidacion, menu);

            if (menu != null)
            {
                // Hides GPSiempre and shows the policy alias as a menu title.
                menu.FindItem(Resource.Id.GPSiempre).SetVisible(false);
                menu.FindItem(Resource.Id.GPAlias).SetTitle(plz.Alias);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up returns the same empty claim and response as Back.
                    finish(new DormeVel.Rest.Modelo.Poliza.Siniestro(), new DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ());
                    return true;
                case Resource.Id.GPSiempre:
                    // Toggles vehicle editing like the label does, although OnCreateOptionsMenu
                    // hides this item.
                    activarPosUsuario(); return true;
            }

            return base.OnOptionsItemSelected(item);
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        /// <summary>
        /// Always returns Result.Ok; callers tell a real report from a cancel by the claim
        /// contents. The vehicle location is included either way, as null before the map has loaded.
        /// </summary>
        public void finish(DormeVel.Rest.Modelo.Poliza.Siniestro siniestro, DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ response) {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("siniestroAVQ", Newtonsoft.Json.JsonConvert.SerializeObject(siniestro));
            returnIntent.PutExtra("respuestaAVQ", Newtonsoft.Json.JsonConvert.SerializeObject(response));
            returnIntent.PutExtra("latitudSend", latlngMiUbicacion?.Latitude.ToString());
            returnIntent.PutExtra("longitudSend", latlngMiUbicacion?.Longitude.ToString());
            SetResult(Result.Ok, returnIntent);
            GC.Collect();
            Finish();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Handles the result of the tow screen. A claim with an empty poliza keeps the user on
            // the map to adjust the points; any other claim is passed back with its response
            // through finish.
            if (requestCode == 1)
            {
                var respuesta = data.GetStringExtra("respuestaAVQ");
                DormeVel.Rest.Modelo.Poliza.Siniestro siniestro = Newtonsoft.Json.JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.Poliza.Siniestro>(data.GetStringExtra("siniestroAVQ"));
                DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ response = Newtonsoft.Json.JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ>(respuesta);
                if (string.IsNullOrEmpty(siniestro.poliza)) { return; }
                finish(siniestro, response);
            }
        }

        public override void OnBackPressed()
        {
            // Back cancels the same way as Up.
            finish(new DormeVel.Rest.Modelo.Poliza.Siniestro(), new DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ());
        }
    }
}
