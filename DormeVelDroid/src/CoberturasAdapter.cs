/*
 * Binds a list of coverage entries to an Android ListView. The activity hands the list over once,
 * in the constructor. The list view then reads Count and calls GetView for each visible row.
 * GetView inflates layout_coberturas only when no recycled row is passed in, and it refills all
 * three text fields on every call.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using DormeVel.DB.Entities;

namespace DormeVel.Droid
{
    public class CoberturasAdapter : BaseAdapter<Coberturas>
    {
        readonly Activity context;
        readonly List<Coberturas> coberturas;

        public CoberturasAdapter(Activity context, List<Coberturas> coberturas)
        {
            this.context = context;
            this.coberturas = coberturas;
        }

        public override Coberturas this[int position]
        {
            get
            {
                return coberturas[position];
            }
        }

        public override int Count
        {
            get
            {
                return coberturas.Count;
            }
        }

        /// <summary>
        /// The id is the row's position; the adapter has no other key for an entry.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.layout_coberturas, parent, false);
            }

            TextView tvCobertura = view.FindViewById<TextView>(Resource.Id.text_cobertura);
            TextView tvSumaAsegurada = view.FindViewById<TextView>(Resource.Id.text_suma_asegurada);
            TextView tvDeducible = view.FindViewById<TextView>(Resource.Id.text_deducible);

            // Every field is written on each call, so a recycled row never keeps the previous
            // entry's text. An entry with IdCobertura 3 and Cobertura "Total" shows "3.- Total".
            tvCobertura.Text = coberturas[position].IdCobertura + ".- " + coberturas[position].Cobertura;
            tvSumaAsegurada.Text = coberturas[position].SumaAsegurada;
            tvDeducible.Text = coberturas[position].Deducible;

            return view;
        }
    }
}
