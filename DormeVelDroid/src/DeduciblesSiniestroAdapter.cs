/*
 * Adapts a list of claim deductible records to rows that each show a single claim label. Rows are
 * inflated from the activity's layout inflater only when no recycled view is passed, and the
 * position serves as the item id.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace DormeVel.Droid
{
    public class DeduciblesSiniestroAdapter : BaseAdapter<Rest.Modelo.PagoDeducible.DeducibleSiniestro>
    {
        Activity context;
        List<Rest.Modelo.PagoDeducible.DeducibleSiniestro> deduciblesDetalles;
        public DeduciblesSiniestroAdapter(Activity context, List<Rest.Modelo.PagoDeducible.DeducibleSiniestro> deduciblesDetalles)
        {
            this.context = context;
            this.deduciblesDetalles = deduciblesDetalles;
        }

        public override Rest.Modelo.PagoDeducible.DeducibleSiniestro this[int position] { get { return deduciblesDetalles[position]; } }

        public override int Count { get { return deduciblesDetalles.Count; } }

        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null) { view = context.LayoutInflater.Inflate(Resource.Layout.siniestros_deducible_item, parent, false); };
            TextView SiniestroView = view.FindViewById<TextView>(Resource.Id.SiniestroView);
            // The label is plain concatenation with no separators: the fixed prefix "04", then
            // ejercicio, then numero. For ejercicio "5" and numero "77" it reads "04577".
            SiniestroView.Text = "04" + deduciblesDetalles[position].ejercicio + deduciblesDetalles[position].numero;
            return view;
        }
    }
}
