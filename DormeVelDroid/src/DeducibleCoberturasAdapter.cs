/*
 * Binds a list of coverage detail records to the rows of an adapter-backed list view, one row per
 * element. The activity supplies the layout inflater, and each row shows four text fields of the
 * record at its position: code, description, deductible flag and amount.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Util;
using DormeVel.Rest.Modelo.PagoDeducible;
using System.Collections.Generic;

namespace DormeVel.Droid
{
    public class DeducibleCoberturasAdapter : BaseAdapter<Rest.Modelo.PagoDeducible.CoberturaDetalle>
    {
        Activity context;
        List<Rest.Modelo.PagoDeducible.CoberturaDetalle> coberturasDetalles;
        /// <summary>
        /// The list is kept by reference, so later changes to it are seen by Count and GetView.
        /// </summary>
        public DeducibleCoberturasAdapter(Activity context, List<Rest.Modelo.PagoDeducible.CoberturaDetalle> coberturasDetalles)
        {
            this.context = context;
            this.coberturasDetalles = coberturasDetalles;
        }

        public override Rest.Modelo.PagoDeducible.CoberturaDetalle this[int position] { get { return coberturasDetalles[position]; } }

        public override int Count { get { return coberturasDetalles.Count; } }

        /// <summary>
        /// The position doubles as the item id, so ids do not stay with a record if the list is
        /// reordered.
        /// </summary>
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A recycled row is reused, and a new one is inflated only when none is passed. Every
            // field is reassigned below, so no text from the previous item remains.
            if (view == null) { view = context.LayoutInflater.Inflate(Resource.Layout.pagos_deducibles_coberturas_baja_row, parent, false); }
            TextView CodigoCoberturaRow = view.FindViewById<TextView>(Resource.Id.CodigoCoberturaRow);
            TextView DesCoberturaRow = view.FindViewById<TextView>(Resource.Id.DesCoberturaRow);
            TextView Deducible = view.FindViewById<TextView>(Resource.Id.Deducible);
            TextView Monto = view.FindViewById<TextView>(Resource.Id.Monto);
            CodigoCoberturaRow.Text = coberturasDetalles[position].codigo;
            DesCoberturaRow.Text = coberturasDetalles[position].descripcion;
            Deducible.Text = coberturasDetalles[position].aplicaDeducible;
            Monto.Text = coberturasDetalles[position].monto;
            return view;
        }
    }
}
