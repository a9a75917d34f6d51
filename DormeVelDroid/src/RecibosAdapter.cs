/*
 * Binds receipts to a ListView, one row per receipt showing its number and state. A row is
 * inflated from layout_recibos only when no recycled view is passed in. Each call rewrites both
 * texts and the state's color.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using DormeVel.DB.Entities;

namespace DormeVel.Droid
{

    public class RecibosAdapter : BaseAdapter<Recibos>
    {
        readonly Activity context;
        readonly List<Recibos> recibos;

        public RecibosAdapter(Activity context, List<Recibos> recibos)
        {
            this.context = context;
            this.recibos = recibos;
        }

        public override Recibos this[int position]
        {
            get
            {
                return recibos[position];
            }
        }

        public override int Count
        {
            get
            {
                return recibos.Count;
            }
        }

        /// <summary>
        /// The id is simply the row position.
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
                view = context.LayoutInflater.Inflate(Resource.Layout.layout_recibos, parent, false);
            }

            TextView tvNumeroRecibo = view.FindViewById<TextView>(Resource.Id.text_numero_recibo);
            TextView tvEstado = view.FindViewById<TextView>(Resource.Id.text_estado);

            tvNumeroRecibo.Text = recibos[position].NumeroRecibo;
            tvEstado.Text = recibos[position].Estado;

            // The state is upper-cased and trimmed before the comparison, so " pagado " counts as
            // "PAGADO" and turns green, and "cancelado" turns red.
            if (recibos[position].Estado.ToUpper().Trim() == "PAGADO")
            {
                tvEstado.SetTextColor(Color.ParseColor("#228B22"));
            }
            else if (recibos[position].Estado.ToUpper().Trim() == "CANCELADO")
            {
                tvEstado.SetTextColor(Color.Red);
            }
            else
            {
                // Any other state is set to black explicitly, because a recycled row may still
                // carry the green or red of its previous entry.
                tvEstado.SetTextColor(Color.Black);
            }

            return view;
        }
    }
}
