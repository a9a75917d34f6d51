/*
 * Supplies a list of places to a ListView, producing one row per place with its name, address and
 * phone. Rows reuse recycled views when Android provides them. Items and counts come straight from
 * the list passed to the constructor, and each item's id is simply its position.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using DormeVel.Rest.Modelo.Lugares;


namespace DormeVel.Droid
{
    public class LugaresCercanosAdapter : BaseAdapter<Lugar>
    {

        private readonly Activity context;
        private readonly List<Lugar> lugares;


        public LugaresCercanosAdapter(Activity context, List<Lugar> lugares) 
        {
            this.context = context;
            this.lugares = lugares;
        }

        // getView Method
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = context.LayoutInflater.Inflate(Resource.Layout.LugaresLista_layout, parent, false);
            // The row views are looked up on every call, whether the row was recycled or newly
            // inflated. Each place's detalle must be non-null, or setting the address throws.
            var txt_titulo = view.FindViewById<TextView>(Resource.Id.txt_titulo);
            var txt_direccion = view.FindViewById<TextView>(Resource.Id.txt_direccion);
            var txt_telefono = view.FindViewById<TextView>(Resource.Id.txt_telefono);
            txt_titulo.Text = lugares[position].nombre;
            txt_direccion.Text = lugares[position].detalle.direccion;
            txt_telefono.Text = lugares[position].detalle.telefono;

            return view;
        }



        public override Lugar this[int position]
        {
            get { return lugares[position]; }
        }


        public override int Count
        {
            get { return lugares.Count; }
        }
        public override long GetItemId(int position)
        {
            // The id is the position, so an item's id changes if the list is reordered.
            return position;
        }

    }
}
