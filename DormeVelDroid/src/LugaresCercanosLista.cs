/*
 * Lists nearby places received as a JSON array in the "object" intent extra, displaying them
 * through LugaresCercanosAdapter. Tapping a row serializes that place and opens
 * LugaresCercanosDetalle, passing along the same "posicion" and "titulo" extras. If parsing or
 * setup fails, a notice is shown instead of the list.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

using DormeVel.Rest.Modelo.Lugares;
using DormeVel.ResX;

using Newtonsoft.Json;

namespace DormeVel.Droid
{
    [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LugaresCercanosLista : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Because this field is static, it holds the most recent instance's layout. OnDestroy
        /// clears its child views.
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
            string _posicion = Intent.GetStringExtra("posicion");
            string Titulo = Intent.GetStringExtra("titulo");

            SetContentView(Resource.Layout.LugaresLista);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = Titulo;
            SetSupportActionBar(toolbar);

            // HABILITA BOTON ATRAS
            (SupportActionBar).SetDisplayHomeAsUpEnabled(true);

            try
            {
                string _data = Intent.GetStringExtra("object");
                List<Lugar> LugaresCercanosLista = JsonConvert.DeserializeObject<List<Lugar>>(_data);

                ListView lv_lugares = FindViewById<ListView>(Resource.Id.lv_lugares);
                lv_lugares.ItemClick += (sender, e) =>
                {
                    // e.Position indexes the same list handed to the adapter, so a tapped row
                    // always maps to its own place.
                    Lugar lugarSelect = LugaresCercanosLista[e.Position];

                    Intent act = new Intent(this.ApplicationContext, typeof(LugaresCercanosDetalle));
                    // The detail screen gets the single place back as JSON, which it deserializes
                    // into a Lugar.
                    act.PutExtra("object", JsonConvert.SerializeObject(lugarSelect));
                    act.PutExtra("posicion", _posicion);
                    act.PutExtra("titulo", Titulo);
                    this.StartActivity(act);
                };
                LugaresCercanosAdapter adapter = new LugaresCercanosAdapter(this, LugaresCercanosLista);
                lv_lugares.Adapter = adapter;

            }
            catch (Exception)
            {
                // Any failure in the try block, such as a missing or malformed extra, shows the
                // generic no-places notice. The list then stays without an adapter.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoLugar), this).Show();
            }
        }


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
}
