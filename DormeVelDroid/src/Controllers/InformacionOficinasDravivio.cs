/*
 * Three near-identical screens, one activity and two fragments, load a state list from a local
 * catalog into a spinner. Picking a state fills a second spinner with that state's municipalities.
 * A search button sends the chosen state id, and the municipality id or null, to an InformacionQ
 * query, then opens InformacionSucursalesLista with the results as JSON. Each screen keeps
 * parallel name and id lists whose name side starts with a placeholder, so spinner position p maps
 * to id index p-1. iniciar must run before a state is picked, because it creates the catalogos
 * instance that CargarMunicipios reads. Two more fragments each download one configured image and
 * scale it to the display.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Java.Net;
using Newtonsoft.Json;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Servicios;
using DormeVel.Servicios.Informacion;
using Android.Widget;
using Android.Views;


namespace DormeVel.Droid.Controllers
{
    

    /// <summary>
    /// A portrait-only activity for the offices query. It uses the shared spinner layout and a
    /// toolbar with an up button that closes the screen.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InformacionOficinasDravivio : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// The personal folder path, used only to build the Catalogos instance in iniciar.
        /// </summary>
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
 


        /// <summary>
        /// Lists the placeholder first, then state names in catalog order.
        /// </summary>
        Spinner InformacionSpinnerEstado;
        /// <summary>
        /// Holds the municipalities of the selected state, also with a placeholder first.
        /// </summary>
        Spinner InformacionSpinnerCiudad;
        /// <summary>
        /// Display names for the state spinner: element 0 is the placeholder text and element i+1
        /// is the i-th catalog state.
        /// </summary>
        List<string> listEstados = new List<string>();
        /// <summary>
        /// State ids in the same catalog order, with no placeholder, so listEstadosIds[p-1] belongs
        /// to spinner position p.
        /// </summary>
        List<string> listEstadosIds = new List<string>();
        /// <summary>
        /// Municipality names for the city spinner, with a placeholder at index 0. CargarMunicipios
        /// rebuilds it on each state change.
        /// </summary>
        List<string> listMunicipios = new List<string>();
        /// <summary>
        /// Municipality ids as strings, aligned with listMunicipios shifted by one, just like the
        /// state lists.
        /// </summary>
        List<string> listMunicipiosIds = new List<string>();
        /// <summary>
        /// Created in iniciar and reused by CargarMunicipios to look up municipalities for the
        /// selected state id.
        /// </summary>
        ICatalogos catalogos;
        /// <summary>
        /// The LinearContent container from the layout. It is kept only so OnDestroy can empty it.
        /// </summary>
        LinearLayout rootContentView;



        /// <summary>
        /// Tears the screen down after the base call: it empties all four lists, resets both
        /// spinners to position 0, removes the container's children and then requests a garbage
        /// collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            listEstados.Clear();
            listEstadosIds.Clear();
            listMunicipios.Clear();
            listMunicipiosIds.Clear();
            InformacionSpinnerEstado.SetSelection(0);
            InformacionSpinnerCiudad.SetSelection(0);
            rootContentView.RemoveAllViews();
            System.GC.Collect();

        }


        /// <summary>
        /// Builds the screen in a fixed order. The layout is inflated, the toolbar is styled and
        /// set as the action bar, the views are looked up, and then iniciar fills the state
        /// spinner. The Click and ItemSelected handlers are attached only after that first fill.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            // The title is assigned before base.OnCreate, and the toolbar set below as the support
            // action bar shows it.
            Title = RecursosApp.Oficinas2;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.informacion_list_spinners);
            var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarDravivioInformacion);
            toolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolBar.SetBackgroundColor(Color.White);

            SetSupportActionBar(toolBar);
            // Shows the up arrow. OnOptionsItemSelected handles it as Android.Resource.Id.Home and
            // finishes the activity.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            rootContentView = (LinearLayout)FindViewById(Resource.Id.LinearContent);
            InformacionSpinnerEstado = (Spinner)FindViewById(Resource.Id.InformacionSpinnerEstado);
            InformacionSpinnerCiudad = (Spinner)FindViewById(Resource.Id.InformacionSpinnerCiudad);
            Button buscarSucursales = (Button)FindViewById(Resource.Id.btn_consultar_sucursales);
            buscarSucursales.Text = RecursosApp.Buscar;
            // The spinners must already be assigned at this point, because iniciar calls
            // SetSelection on both.
            iniciar();
            buscarSucursales.Click += delegate {obtenerSucursales();};
            // Position 0 is the placeholder: it only clears the municipality name list and loads
            // nothing. Any other position p is passed on, and CargarMunicipios reads
            // listEstadosIds[p-1]. For example, choosing the second real state (position 2) uses
            // id index 1.
            InformacionSpinnerEstado.ItemSelected += (sender, e) =>
            {
                if (e.Position == 0)
                {
                    listMunicipios.Clear();
                    return;
                }

                int estadoPosition = e.Position;
                CargarMunicipios(estadoPosition); 
            };
        }



        /// <summary>
        /// Rebuilds the state spinner from the local catalog. It clears all lists, resets both
        /// spinners, creates a new Catalogos from path, and then fills listEstados and
        /// listEstadosIds in one order. Any exception is caught with no message, which leaves the
        /// spinner adapters as they were.
        /// </summary>
        private void iniciar()
        {
            try
            {
                 


                listEstados.Clear();
                listEstadosIds.Clear();
                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                InformacionSpinnerEstado.SetSelection(0);
                InformacionSpinnerCiudad.SetSelection(0);
                catalogos = new Catalogos(path);
                IEnumerable<Estados> estados = catalogos.obtenerEstados();
                // The placeholder goes in before any state, and this is what creates the
                // one-position offset between spinner positions and listEstadosIds.
                listEstados.Add(RecursosApp.SeleccionarEstado);

                foreach (Estados estado in estados)
                {
                    listEstados.Add(estado.Estado);
                }

                // The sequence is enumerated a second time to collect the ids. Both passes walk
                // the same order, so listEstados[i+1] and listEstadosIds[i] describe the same
                // state.
                foreach (Estados estado in estados)
                {
                    listEstadosIds.Add(estado.IDEstado);
                }
                // ArrayAdapter gets an array snapshot, so later changes to listEstados do not
                // reach the spinner until a new adapter is set.
                var dataEstados = listEstados.ToArray();
                var adapterEstados = new ArrayAdapter<string>(this,
                Resource.Layout.spinnerItemStyle,
                    dataEstados);
                this.InformacionSpinnerEstado.Adapter = adapterEstados;


            }
            catch (Exception)
            {

            }
        }
 


        /// <summary>
        /// Runs the offices search. It requires a real state, optionally adds a municipality, shows
        /// a loading indicator while awaiting the service, and then either opens the result list or
        /// shows an alert. As an async void method, its exceptions are handled only by the catch
        /// blocks below.
        /// </summary>
        async void obtenerSucursales()
        {

            int indexEstado = InformacionSpinnerEstado.SelectedItemPosition;
            int indexCiudad = InformacionSpinnerCiudad.SelectedItemPosition;
            // Position 0 is the placeholder. An alert is shown and the method returns before any
            // loading indicator or service call.
            if (indexEstado == 0)
            {
                Alert alert = new Alert();
                alert.Aviso(RecursosApp.MensajeSelecionarEstado, this).Show();
                return;
            }
            // Converts the spinner position to a list index. With states [A, B] and B selected,
            // the position is 2, so listEstadosIds[1] is used.
            string claveEstado = listEstadosIds[indexEstado - 1];
            string? clavePostalOCiudad = null;
            // If the city spinner is on its placeholder, or has never been filled, the query gets
            // null instead of a municipality id.
            if (indexCiudad == 0)
            {
                clavePostalOCiudad = null;

            }
            else
            {
                // Uses the same one-position offset as the state id: city position 3 reads
                // listMunicipiosIds[2].
                clavePostalOCiudad = listMunicipiosIds[indexCiudad - 1];
            }


            AlertLoading progress = new AlertLoading(this);
            progress.loading();


            try
            {

                IInformacionQ servicio = new InformacionQ();
                List<SucursalDetalles> infoSucursal = await servicio.consultaOficinaQ(claveEstado, clavePostalOCiudad);
                // The indicator is dismissed before the next activity starts. Each catch path
                // below also dismisses it, so every exit after this point closes it.
                await progress.Dismiss();

                // The results travel as a JSON string in the "object" extra, together with a
                // display title and the "oficinas" type tag, and go to InformacionSucursalesLista.
                Intent mapaDeSucursales = new Intent(this.ApplicationContext, typeof(InformacionSucursalesLista));
                mapaDeSucursales.PutExtra("object", Newtonsoft.Json.JsonConvert.SerializeObject(infoSucursal));
                mapaDeSucursales.PutExtra("titulo", RecursosApp.Oficinas2);
                mapaDeSucursales.PutExtra("tipo", "oficinas");
                this.StartActivity(mapaDeSucursales);

            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, this).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarOficinas), this).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }
        }


        /// <summary>
        /// Loads the municipalities for spinner position estadoPosition, which must be 1 or higher
        /// because the ItemSelected handler filters out 0. It rebuilds the parallel name and id
        /// lists and gives the city spinner a new adapter. No loading indicator is shown here,
        /// unlike the fragment versions.
        /// </summary>
        async void CargarMunicipios(int estadoPosition)
        {
            try
            {
              

                // Reads the catalog created by iniciar; the id index is estadoPosition-1 to skip
                // the state placeholder.
                IEnumerable<Municipios> municipios = catalogos.obtenerMunicipios(listEstadosIds[estadoPosition - 1]);

                // Both lists are cleared before the refill, so municipalities from a previous
                // state never mix with the new ones.
                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                listMunicipios.Add(RecursosApp.SeleccionarMunicipio);

                foreach (Municipios municipio in municipios)
                {
                    listMunicipios.Add(municipio.Municipio);
                }

                foreach (Municipios municipio in municipios)
                {
                    // IDMunicipio is converted to a string because the ids list, and the query
                    // argument it feeds, are strings.
                    listMunicipiosIds.Add(Convert.ToString(municipio.IDMunicipio));
                }
                var dataMunicipios = listMunicipios.ToArray();
                var adapterMunicipios = new ArrayAdapter<string>(
                    this, Resource.Layout.spinnerItemStyle, dataMunicipios);

              




                // Setting a new adapter replaces the city choices at once; the spinner then
                // reflects the new array.
                InformacionSpinnerCiudad.Adapter = adapterMunicipios;

               


              

            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
               

                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, this).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
               
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarOficinas), this).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }

        }


        /// <summary>
        /// The up arrow (Android.Resource.Id.Home) finishes this activity. Every other menu item
        /// goes to the base implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }





    /// <summary>
    /// The workshops and agencies screen as a fragment. It follows the same state and municipality
    /// flow as the offices activity, but calls consultaTallerAgencia, uses literal prompt and title
    /// strings, and reloads its catalog from SetMenuVisibility.
    /// </summary>
    public class InformacionTalleresAgencias : AndroidX.Fragment.App.Fragment
    {
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
 

        Spinner InformacionSpinnerEstado;
        Spinner InformacionSpinnerCiudad;
        List<string> listEstados = new List<string>();
        List<string> listEstadosIds = new List<string>();
        List<string> listMunicipios = new List<string>();
        List<string> listMunicipiosIds = new List<string>();
        ICatalogos catalogos;
        /// <summary>
        /// The inflated root view. OnCreateView reuses it while it is non-null, and OnDestroyView
        /// sets it to null so the next OnCreateView inflates a new one.
        /// </summary>
        View view;
        LinearLayout rootContentView;



        /// <summary>
        /// Runs the same cleanup as the activity's OnDestroy, and also drops the cached view so it
        /// is not reused.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            listEstados.Clear();
            listEstadosIds.Clear();
            listMunicipios.Clear();
            listMunicipiosIds.Clear();
            InformacionSpinnerEstado.SetSelection(0);
            InformacionSpinnerCiudad.SetSelection(0);
            rootContentView.RemoveAllViews();
            view = null;
            System.GC.Collect();
        }



        /// <summary>
        /// Inflates the shared spinner layout only when no cached view exists. Each call still
        /// looks up the views again and attaches the Click and ItemSelected handlers. It does not
        /// fill the state list; SetMenuVisibility does that.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.informacion_list_spinners, container, false);
            }


            rootContentView = (LinearLayout)view.FindViewById(Resource.Id.LinearContent);
            InformacionSpinnerEstado = (Spinner)view.FindViewById(Resource.Id.InformacionSpinnerEstado);
            InformacionSpinnerCiudad = (Spinner)view.FindViewById(Resource.Id.InformacionSpinnerCiudad);
            Button buscarSucursales = (Button)view.FindViewById(Resource.Id.btn_consultar_sucursales);
            buscarSucursales.Click += delegate { obtenerSucursales(); };

            // This handler behaves exactly like the activity's: position 0 clears the municipality
            // names, and position p loads the municipalities for listEstadosIds[p-1].
            InformacionSpinnerEstado.ItemSelected += (sender, e) =>
            {
                if (e.Position == 0)
                {
                    listMunicipios.Clear();
                    return;
                }

                int estadoPosition = e.Position;
                CargarMunicipios(estadoPosition);
            };
            return view;
        }



        /// <summary>
        /// Each time the menu becomes visible, the fragment waits 100 ms and then reloads the state
        /// catalog, which resets any earlier selection. Because the method is async void, whoever
        /// calls it is not kept waiting.
        /// </summary>
        public override async void SetMenuVisibility(bool menuVisible)
        {
            if (menuVisible)
            {
                await Task.Delay(100);
                iniciar();
            }
        }

        

        /// <summary>
        /// Does the same as the activity's iniciar, but passes the host Activity as the adapter
        /// context and uses a literal placeholder.
        /// </summary>
        private void iniciar()
        {
            try
            {

                listEstados.Clear();
                listEstadosIds.Clear();
                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                InformacionSpinnerEstado.SetSelection(0);
                InformacionSpinnerCiudad.SetSelection(0);
                catalogos = new Catalogos(path);
                IEnumerable<Estados> estados = catalogos.obtenerEstados();

                listEstados.Add("Seleccione estado");


                foreach (Estados estado in estados)
                {
                    listEstados.Add(estado.Estado);
                }

                foreach (Estados estado in estados)
                {
                    listEstadosIds.Add(estado.IDEstado);
                }
                var dataEstados = listEstados.ToArray();
                var adapterEstados = new ArrayAdapter<string>(
                Activity,
                Resource.Layout.spinnerItemStyle,
                    dataEstados);
                this.InformacionSpinnerEstado.Adapter = adapterEstados;


            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Runs the workshops and agencies search with the same validation and offset rules as the
        /// activity. The results go to InformacionSucursalesLista with the "talleres" type tag.
        /// </summary>
        async void obtenerSucursales()
        {

            int indexEstado = InformacionSpinnerEstado.SelectedItemPosition;
            int indexCiudad = InformacionSpinnerCiudad.SelectedItemPosition;
            if (indexEstado == 0)
            {
                Alert alert = new Alert();
                alert.Aviso("Seleccione un estado", Activity).Show();
                return;
            }
            // Spinner position p selects listEstadosIds[p-1]. The placeholder at position 0 was
            // already rejected above.
            string claveEstado = listEstadosIds[indexEstado - 1];
            string? clavePostalOCiudad = null;
            if (indexCiudad == 0)
            {
                clavePostalOCiudad = null;

            }
            else
            {
                clavePostalOCiudad = listMunicipiosIds[indexCiudad - 1];
            }


            // The loading indicator is tied to the host Activity. Every path after this point,
            // success or failure, awaits Dismiss.
            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                IInformacionQ servicio = new InformacionQ();
                List<SucursalDetalles> infoSucursal = await servicio.consultaTallerAgencia(claveEstado, clavePostalOCiudad);
                await progress.Dismiss();

                Intent mapaDeSucursales = new Intent(Activity.ApplicationContext, typeof(InformacionSucursalesLista));
                mapaDeSucursales.PutExtra("object", Newtonsoft.Json.JsonConvert.SerializeObject(infoSucursal));
                mapaDeSucursales.PutExtra("titulo", "Talleres o agencias");
                mapaDeSucursales.PutExtra("tipo", "talleres");
                // The fragment's own StartActivity is used here, and the Intent was built with the
                // host's application context.
                this.StartActivity(mapaDeSucursales);

            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, this.Activity).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO("obtener las sucursales"), this.Activity).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }
        }


        /// <summary>
        /// Loads the municipalities as the activity does, but shows a loading indicator first and
        /// awaits Dismiss on the success path and on both error paths.
        /// </summary>
        async void CargarMunicipios(int estadoPosition)
        {

            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();

            try
            {

          

                // estadoPosition is at least 1 when called from the ItemSelected handler, so the
                // index stays within listEstadosIds.
                IEnumerable<Municipios> municipios = catalogos.obtenerMunicipios(listEstadosIds[estadoPosition - 1]);

                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                listMunicipios.Add("Seleccione municipio");

                foreach (Municipios municipio in municipios)
                {
                    listMunicipios.Add(municipio.Municipio);
                }

                foreach (Municipios municipio in municipios)
                {
                    listMunicipiosIds.Add(Convert.ToString(municipio.IDMunicipio));
                }
                var dataMunicipios = listMunicipios.ToArray();
                var adapterMunicipios = new ArrayAdapter<string>(
                    Activity, Resource.Layout.spinnerItemStyle, dataMunicipios);
                // The dismissal comes after the adapter is set, so the indicator stays up until
                // the new city list is in place.
                this.InformacionSpinnerCiudad.Adapter = adapterMunicipios;

                await progress.Dismiss();
            }
            catch (DormeVel.Exceptions.ServiceException se)
            {

                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, Activity).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO("btener la información de los talleres"), Activity).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }

        }

    }

    /// <summary>
    /// The glass shops (cristaleras) screen. It uses the same fragment flow as
    /// InformacionTalleresAgencias, but queries consultaCristalera and tags its results
    /// "cristaleras". Its prompts come partly from RecursosApp.
    /// </summary>
    public class InformacionCristaleras : AndroidX.Fragment.App.Fragment
    {
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
 

        Spinner InformacionSpinnerEstado;
        Spinner InformacionSpinnerCiudad;
        List<string> listEstados = new List<string>();
        List<string> listEstadosIds = new List<string>();
        List<string> listMunicipios = new List<string>();
        List<string> listMunicipiosIds = new List<string>();
        ICatalogos catalogos;
        /// <summary>
        /// The cached root view. It is created once per view lifetime and set to null in
        /// OnDestroyView.
        /// </summary>
        View view;
        LinearLayout rootContentView;



        /// <summary>
        /// Clears the lists, resets the spinners, empties the container and drops the cached view,
        /// so the next OnCreateView inflates a new one.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            listEstados.Clear();
            listEstadosIds.Clear();
            listMunicipios.Clear();
            listMunicipiosIds.Clear();
            InformacionSpinnerEstado.SetSelection(0);
            InformacionSpinnerCiudad.SetSelection(0);
            rootContentView.RemoveAllViews();
            view = null;
            System.GC.Collect();
        }



        /// <summary>
        /// Reuses the cached view when present, then looks up the views and attaches the button and
        /// state-selection handlers. The state list is filled later, from SetMenuVisibility.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.informacion_list_spinners, container, false);
            }


            rootContentView = (LinearLayout)view.FindViewById(Resource.Id.LinearContent);
            InformacionSpinnerEstado = (Spinner)view.FindViewById(Resource.Id.InformacionSpinnerEstado);
            InformacionSpinnerCiudad = (Spinner)view.FindViewById(Resource.Id.InformacionSpinnerCiudad);
            Button buscarSucursales = (Button)view.FindViewById(Resource.Id.btn_consultar_sucursales);
            buscarSucursales.Click += delegate { obtenerSucursales(); };

            // Position 0 is the placeholder and loads nothing. For any other position p,
            // CargarMunicipios looks up listEstadosIds[p-1].
            InformacionSpinnerEstado.ItemSelected += (sender, e) =>
            {
                if (e.Position == 0)
                {
                    listMunicipios.Clear();
                    return;
                }

                int estadoPosition = e.Position;
                CargarMunicipios(estadoPosition);
            };
            return view;
        }



        /// <summary>
        /// When the menu becomes visible, the fragment waits 100 ms and then rebuilds the state
        /// spinner through iniciar.
        /// </summary>
        public override async void SetMenuVisibility(bool menuVisible)
        {
            if (menuVisible)
            {
                await Task.Delay(100);
                iniciar();


            }
        }

        

        /// <summary>
        /// Builds the state names (placeholder first) and the matching ids from a new Catalogos.
        /// Exceptions are caught with no message.
        /// </summary>
        private void iniciar()
        {
            try
            {

                listEstados.Clear();
                listEstadosIds.Clear();
                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                InformacionSpinnerEstado.SetSelection(0);
                InformacionSpinnerCiudad.SetSelection(0);
                catalogos = new Catalogos(path);
                IEnumerable<Estados> estados = catalogos.obtenerEstados();

                listEstados.Add(RecursosApp.SeleccionarEstado);

                foreach (Estados estado in estados)
                {
                    listEstados.Add(estado.Estado);
                }

                foreach (Estados estado in estados)
                {
                    listEstadosIds.Add(estado.IDEstado);
                }
                var dataEstados = listEstados.ToArray();
                var adapterEstados = new ArrayAdapter<string>(
                Activity,
                Resource.Layout.spinnerItemStyle,
                    dataEstados);
                this.InformacionSpinnerEstado.Adapter = adapterEstados;


            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Checks that a real state is selected, then maps both spinner positions to ids with the
        /// one-position offset. It awaits consultaCristalera while a loading indicator is up and
        /// opens the result list, or shows an alert on failure.
        /// </summary>
        async void obtenerSucursales()
        {

            int indexEstado = InformacionSpinnerEstado.SelectedItemPosition;
            int indexCiudad = InformacionSpinnerCiudad.SelectedItemPosition;
            if (indexEstado == 0)
            {
                Alert alert = new Alert();
                alert.Aviso(RecursosApp.MensajeSelecionarEstado, Activity).Show();
                return;
            }
            string claveEstado = listEstadosIds[indexEstado - 1];
            string? clavePostalOCiudad = null;
            // A city position of 0 sends null, so the query runs by state only.
            if (indexCiudad == 0)
            {
                clavePostalOCiudad = null;

            }
            else
            {
                clavePostalOCiudad = listMunicipiosIds[indexCiudad - 1];
            }


            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                IInformacionQ servicio = new InformacionQ();
                // The chosen ids are passed straight through. The municipality argument is either
                // null or an id string taken from listMunicipiosIds.
                List<SucursalDetalles> infoSucursal = await servicio.consultaCristalera(claveEstado, clavePostalOCiudad);
                await progress.Dismiss();

                // The result list activity receives the JSON results, a literal title and the
                // "cristaleras" tag.
                Intent mapaDeSucursales = new Intent(Activity.ApplicationContext, typeof(InformacionSucursalesLista));
                mapaDeSucursales.PutExtra("object", Newtonsoft.Json.JsonConvert.SerializeObject(infoSucursal));
                mapaDeSucursales.PutExtra("titulo", "Cristaleras");
                mapaDeSucursales.PutExtra("tipo", "cristaleras");
                this.StartActivity(mapaDeSucursales);

            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, this.Activity).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoUbicacion), this.Activity).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }
        }


        /// <summary>
        /// Reloads the city spinner for the chosen state while a loading indicator is shown. It
        /// rebuilds the name list (with placeholder) and the id list in the same municipality
        /// order.
        /// </summary>
        async void CargarMunicipios(int estadoPosition)
        {

            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();

            try
            {



                // Uses the catalogos created by iniciar, reading the id at index estadoPosition-1.
                IEnumerable<Municipios> municipios = catalogos.obtenerMunicipios(listEstadosIds[estadoPosition - 1]);

                listMunicipios.Clear();
                listMunicipiosIds.Clear();
                listMunicipios.Add("Seleccione municipio");

                foreach (Municipios municipio in municipios)
                {
                    listMunicipios.Add(municipio.Municipio);
                }

                foreach (Municipios municipio in municipios)
                {
                    listMunicipiosIds.Add(Convert.ToString(municipio.IDMunicipio));
                }
                var dataMunicipios = listMunicipios.ToArray();
                var adapterMunicipios = new ArrayAdapter<string>(
                    Activity, Resource.Layout.spinnerItemStyle, dataMunicipios);
                // The new adapter takes a snapshot array, so the lists can be cleared on the next
                // state change without touching what is on screen.
                this.InformacionSpinnerCiudad.Adapter = adapterMunicipios;

                await progress.Dismiss();
            }
            catch (DormeVel.Exceptions.ServiceException se)
            {

                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(se.Message, Activity).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert Gmaps = new Alert();
                Gmaps.Aviso(ConfApp.MSJ_GENERICO("obtener la información de cristaleras"), Activity).Show();
                Console.WriteLine("Error Generico: " + ex.Message);
            }

        }
    }





    /// <summary>
    /// Downloads the image at ConfApp.URL_IMAGE_NOCIRCULA and shows it scaled to the display. A
    /// progress bar is shown while it loads, and a flag keeps it from loading more than once per
    /// view lifetime.
    /// </summary>
    public class InformacionHoyNoCircula : AndroidX.Fragment.App.Fragment
    {
  
        View view;
        RelativeLayout main_content;
        ImageView hoyNoCircula;
        ProgressBar progressBar;
        RelativeLayout relativeContent;
        RelativeLayout mainContent;
        /// <summary>
        /// Set as soon as a load has been started, not when it finishes. A reset to false in
        /// OnDestroyView allows a fresh load with the next view.
        /// </summary>
        bool imageCargada = false;
        Bitmap imageBitmap;
        ImageFromUrl.Dimensiones dimensions;


        /// <summary>
        /// Empties the content container, drops the cached view and clears imageCargada, so the
        /// next view downloads the image again.
        /// </summary>
        public override void OnDestroyView ()
        {
            base.OnDestroyView();
            mainContent.RemoveAllViews();
            view = null;
            imageCargada = false;
            System.GC.Collect();
        }
        /// <summary>
        /// Inflates the image layout if needed and looks up the containers, progress bar and image
        /// view. It also tints the indeterminate progress drawable with a multiply color filter.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            
            base.OnCreateView(inflater, container, savedInstanceState);
            if (view == null)
            {
             view = inflater.Inflate(Resource.Layout.informacion_imagenes, container, false);
            }

             relativeContent = view.FindViewById<RelativeLayout>(Resource.Id.content_inforimacion_card);
             mainContent = view.FindViewById<RelativeLayout>(Resource.Id.content_informacion);
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.info_progress);
            hoyNoCircula = (ImageView)view.FindViewById(Resource.Id.imgHoyNoCircula);
            progressBar.IndeterminateDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#B559AA"), PorterDuff.Mode.Multiply);

            return view;

        }

        /// <summary>
        /// On the first visibility of a view's lifetime, the fragment waits 100 ms and starts
        /// loadImage. Later visibilities only make the card visible. Because loadImage is async
        /// void, it returns at its first await, so imageCargada becomes true while the download is
        /// still running.
        /// </summary>
        public override async void SetMenuVisibility(bool menuVisible)
        {
          
            if (menuVisible)
            {

                if (!imageCargada)
                {
                 await Task.Delay(100);
                    loadImage();
                
                    imageCargada = true;
                }

                else
                {
                    relativeContent.Visibility = ViewStates.Visible;

                }
                
                

            }
        }



        /// <summary>
        /// Hides the card and shows the progress bar, then awaits the bitmap download. After the
        /// download it returns early if the fragment is no longer added, because Resources needs an
        /// attached fragment. Otherwise it scales the bitmap to dimensions computed from the
        /// display metrics.
        /// </summary>
        public async void loadImage()
        {
            ImageFromUrl imageFromURL = new ImageFromUrl();
            progressBar.Visibility = ViewStates.Visible;
            relativeContent.Visibility = ViewStates.Invisible;
            imageBitmap = await imageFromURL.GetImageBitmapFromUrl(ConfApp.URL_IMAGE_NOCIRCULA);
            // Stops here if the fragment was detached during the download, so no views or
            // resources of a departed fragment are touched.
            if (!IsAdded)
            {
                return;
            }
            // A null bitmap still swaps the progress bar for the card, which leaves the image view
            // without a new bitmap.
            if (imageBitmap == null)
            {
                relativeContent.Visibility = ViewStates.Visible;
                progressBar.Visibility = ViewStates.Invisible;
                return;
            }
            var metrics = Resources.DisplayMetrics;
            dimensions = imageFromURL.metricsImage(metrics, imageBitmap);
            // The bitmap is resized to the width and height that metricsImage returns, with
            // filtering turned off, before it is set on the image view.
            hoyNoCircula.SetImageBitmap(Bitmap.CreateScaledBitmap(imageBitmap, dimensions.finalWidth, dimensions.finalHeight, false));
            relativeContent.Visibility = ViewStates.Visible;
            progressBar.Visibility = ViewStates.Invisible;

        }

    }



    /// <summary>
    /// Does the same as InformacionHoyNoCircula, but for the image at ConfApp.URL_IMAGE_COBERTURAS.
    /// It shows the image in the same layout and in the image view that has the same id.
    /// </summary>
    public class InformacionCoberturas : AndroidX.Fragment.App.Fragment
    {

        View view;
        RelativeLayout main_content;
        ImageView hoyNoCircula;
        ProgressBar progressBar;
        RelativeLayout relativeContent;
        RelativeLayout mainContent;
        /// <summary>
        /// This flag marks a download as started for the current view. OnDestroyView clears it, so
        /// a recreated view loads the image again.
        /// </summary>
        bool imageCargada = false;
        Bitmap imageBitmap;
        ImageFromUrl.Dimensiones dimensions;


        /// <summary>
        /// Empties the main container, drops the cached view and resets imageCargada, so the next
        /// visibility triggers a new download.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            mainContent.RemoveAllViews();
            view = null;
            imageCargada = false;
            System.GC.Collect();
        }
        /// <summary>
        /// Reuses or inflates the shared image layout, binds the views and tints the progress bar.
        /// Loading starts only from SetMenuVisibility.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.informacion_imagenes, container, false);
            }

            relativeContent = view.FindViewById<RelativeLayout>(Resource.Id.content_inforimacion_card);
            mainContent = view.FindViewById<RelativeLayout>(Resource.Id.content_informacion);
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.info_progress);
            hoyNoCircula = (ImageView)view.FindViewById(Resource.Id.imgHoyNoCircula);
            progressBar.IndeterminateDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#B559AA"), PorterDuff.Mode.Multiply);
            return view;

        }

        /// <summary>
        /// On the first visibility, it waits 100 ms and then starts the download. Because loadImage
        /// is not awaited, imageCargada is set right away, and any further visibility only shows
        /// the card again.
        /// </summary>
        public override async void SetMenuVisibility(bool menuVisible)
        {

            if (menuVisible)
            {

                if (!imageCargada)
                {
                    await Task.Delay(100);
                    loadImage();

                    imageCargada = true;
                }

                else
                {
                    relativeContent.Visibility = ViewStates.Visible;

                }



            }
        }



        /// <summary>
        /// Shows the progress bar and downloads the coverage image. After the await it checks
        /// IsAdded, and on a null bitmap it just reveals the card; otherwise it scales the bitmap
        /// to the display before showing it.
        /// </summary>
        public async void loadImage()
        {
            ImageFromUrl imageFromURL = new ImageFromUrl();
            progressBar.Visibility = ViewStates.Visible;
            relativeContent.Visibility = ViewStates.Invisible;
            imageBitmap = await imageFromURL.GetImageBitmapFromUrl(ConfApp.URL_IMAGE_COBERTURAS);
            // If the fragment was removed while the download ran, this returns without using
            // Resources or the views.
            if (!IsAdded)
            {
                return;
            }
            if (imageBitmap == null)
            {
                relativeContent.Visibility = ViewStates.Visible;
                progressBar.Visibility = ViewStates.Invisible;
                return;
            }
            // Display metrics and the downloaded bitmap together give the scaled size. The result
            // is also stored in the dimensions field.
            var metrics = Resources.DisplayMetrics;
            dimensions = imageFromURL.metricsImage(metrics, imageBitmap);
            hoyNoCircula.SetImageBitmap(Bitmap.CreateScaledBitmap(imageBitmap, dimensions.finalWidth, dimensions.finalHeight, false));
            relativeContent.Visibility = ViewStates.Visible;
            progressBar.Visibility = ViewStates.Invisible;

        }

    }

}
