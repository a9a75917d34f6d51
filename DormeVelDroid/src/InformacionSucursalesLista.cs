/*
 * Lists branches of one kind and opens the detail screen for a tapped one. OnCreate reads a title,
 * a kind ("tipo") and a JSON list of SucursalDetalles from the intent, then binds the list to a
 * ListView through SucursalesAdapter. Taps are handled by a local function that shares that list.
 * Entries without usable coordinates only raise an alert chosen by kind; the rest are
 * re-serialized and passed with the title to InformacionSucursalesDetalle, which parses the
 * coordinates.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Preferences;
using Android.Graphics;
using Android.Graphics.Drawables;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Droid;
using DormeVel.Exceptions;
using Android.Content.PM;
using Android.Net;

using ZXing;
using Android.Views;
using DormeVel.ResX;
using Android.Locations;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

namespace DormeVel.Droid
{
    [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionSucursalesLista : AppCompatActivity
    {
        /// <summary>
        /// Static panel, reassigned on each creation and emptied in OnDestroy.
        /// </summary>
        public static LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            String titulo = this.Intent.GetStringExtra("titulo");
            // Only compared when a tapped entry lacks coordinates; values other than "oficinas",
            // "cristaleras" and "talleres" then show nothing, and a missing extra makes Equals
            // throw.
            String tipo = this.Intent.GetStringExtra("tipo");

            SetContentView(Resource.Layout.InformacionSucursalesLista);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = titulo;

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            String json = this.Intent.GetStringExtra("object");
            List<SucursalDetalles> sucursales = JsonConvert.DeserializeObject<List<SucursalDetalles>>(json);

            var listView = FindViewById<ListView>(Resource.Id.mListView);
            // The handler is attached before the adapter is set; taps can only arrive once items
            // are shown, and by then both are in place.
            listView.ItemClick += OnItemClick;

            // A local function, so it can use sucursales, tipo and titulo from OnCreate;
            // e.Position indexes the same list the adapter shows.
            void OnItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
            {
                SucursalDetalles objSucursal = sucursales[e.Position];

                // Null, empty or the literal text "null" in either coordinate counts as no
                // location, since the detail screen would fail to parse it as a double.
                if (String.IsNullOrEmpty(objSucursal.latitud)
                    || String.IsNullOrEmpty(objSucursal.longitud)
                    || objSucursal.latitud == "null" || objSucursal.longitud == "null")
                {
                    if (tipo.Equals("oficinas"))
                    {
                        Alert alert = new Alert();
                        alert.Aviso(ResX.RecursosApp.MensajeNoUbicacionOficinas, this).Show();
                    }
                    else if (tipo.Equals("cristaleras"))
                    {
                        Alert alert = new Alert();
                        alert.Aviso(ResX.RecursosApp.MensajeNoUbicacionCristaleras, this).Show();
                    }
                    else if (tipo.Equals("talleres"))
                    {
                        Alert alert = new Alert();
                        alert.Aviso("No se puede obtener la ubicación del taller.", this).Show();
                    }
                }
                else
                {
                    sucursalDetalle(objSucursal, titulo);
                }
            }

            var adapter = new SucursalesAdapter(this, sucursales);
            listView.Adapter = adapter;
        }

        /// <summary>
        /// There is no await inside, so this runs synchronously; any exception from building the
        /// intent or from StartActivity becomes an alert and a console line.
        /// </summary>
        private async void sucursalDetalle(SucursalDetalles objSucursal, string titulo)
        {
            try
            {
                Intent intent = null;
                intent = new Intent(ApplicationContext, typeof(InformacionSucursalesDetalle));
                // The entry is serialized back to JSON for the "object" extra, which the detail
                // screen deserializes as SucursalDetalles.
                intent.PutExtra("object", JsonConvert.SerializeObject(objSucursal));
                intent.PutExtra("titulo", titulo);
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                Alert alert = new Alert();
                alert.Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception e)
            {
                Alert alert = new Alert();
                alert.Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeConsultarLugares), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }

    /// <summary>
    /// Adapter over the caller's list; positions map directly to list indexes, and item ids equal
    /// positions.
    /// </summary>
    public class SucursalesAdapter : BaseAdapter<SucursalDetalles>
    {
        private readonly Activity context;
        private readonly List<SucursalDetalles> sucursalesDetalles;

        public SucursalesAdapter(Activity context, List<SucursalDetalles> sucursalesDetalles)
        {
            this.context = context;
            this.sucursalesDetalles = sucursalesDetalles;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // Inflates a row only when there is no recycled view; a recycled row keeps its views
            // and just gets new texts.
            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.ListLayoutSucursales, parent, false);

            // Looked up on every call, because no view holder is cached.
            TextView tvSucursales = view.FindViewById<TextView>(Resource.Id.tvNombreSucursal);
            TextView tvDireccion = view.FindViewById<TextView>(Resource.Id.tvDireccion);
            TextView tvTelefono = view.FindViewById<TextView>(Resource.Id.tvTelefono);

            tvSucursales.Text = sucursalesDetalles[position].nombre;
            tvDireccion.Text = sucursalesDetalles[position].direccion;
            tvTelefono.Text = sucursalesDetalles[position].telefono;

            return view;
        }

        public override SucursalDetalles this[int position]
        {
            get { return sucursalesDetalles[position]; }
        }

        public override int Count
        {
            get { return sucursalesDetalles.Count; }
        }

        /// <summary>
        /// Ids are positions, so they shift if the list order changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
