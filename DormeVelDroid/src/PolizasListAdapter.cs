/*
 * Supplies policy rows to an Android AdapterView: Count and the indexer read the list passed to
 * the constructor, and GetView fills one row per position with the policy's alias, number and,
 * when present, expiry date. Row views are reused when the list view offers one, so each call sets
 * the state of every field again.
 */
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using DormeVel.Modelo.Configuracion;

namespace DormeVel.Droid
{
    public class PolizasListAdapter : BaseAdapter<Poliza>
    {
        private readonly Activity context;
        /// <summary>
        /// Stored as given by the caller; the indexer and Count read it directly.
        /// </summary>
        private readonly List<Poliza> polizas;

        public PolizasListAdapter(Activity context, List<Poliza> polizas)
        {
            this.context = context;
            this.polizas = polizas;
        }

        public override Poliza this[int position]
        {
            get
            {
                return polizas[position];
            }
        }

        public override int Count
        {
            get
            {
                return polizas.Count;
            }
        }

        /// <summary>
        /// Ids are just positions, so an item's id changes whenever the list order changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // A recycled row is reused as is; only when none is offered is oitem_polizaalias
            // inflated, using parent for layout parameters without attaching to it.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.oitem_polizaalias, parent, false);
            }

            var textView_Alias = view.FindViewById<TextView>(Resource.Id.textView_alias);
            var textView_Numero = view.FindViewById<TextView>(Resource.Id.textView_numPoliza);
            var textView_FechaVencimiento = view.FindViewById<TextView>(Resource.Id.textView_FechaVencimiento);

            textView_Alias.Text = polizas[position].Alias;
            textView_Numero.Text = polizas[position].Numero;
            // The date is hidden when it is empty and shown again otherwise, since views are recycled.
            if (!string.IsNullOrEmpty(polizas[position].FechaVencimiento))
            {
                textView_FechaVencimiento.Text = polizas[position].FechaVencimiento;
                textView_FechaVencimiento.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                textView_FechaVencimiento.Visibility = Android.Views.ViewStates.Gone;
            }
           

            return view;
        }
    }
}
