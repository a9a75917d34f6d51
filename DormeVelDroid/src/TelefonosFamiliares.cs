/*
 * Adapter for a list of family phone numbers, with the row layout chosen by the accion string
 * given at construction. GetView inflates a layout only when no recycled view is passed in. It
 * then writes the entry's NoTelefono into text_telefono.
 */
using System;
using System.Collections.Generic;


using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using DormeVel.Modelo;
using DormeVel.DB.Entities;

namespace DormeVel.Droid
{
    public class TelefonosFamiliares : BaseAdapter<TelefonoFamiliar>
    {
        readonly Activity context;
        readonly List<TelefonoFamiliar> telefonos;
        /// <summary>
        /// GetView compares this with "editar" and "eliminar"; those two values each select a row
        /// layout.
        /// </summary>
        String accion;

        public TelefonosFamiliares(Activity context, List<TelefonoFamiliar> telefonos, String accion)
        {
            this.context = context;
            this.telefonos = telefonos;
            this.accion = accion;
        }

        public override TelefonoFamiliar this[int position]
        {
            get
            {
                var item = telefonos[position];
                return item;
            }
        }

        public override int Count
        {
            get
            {
                return telefonos.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            // The layout is picked only at first inflation, and a recycled view is reused as it
            // is. No code in this class changes accion after construction.
            if (view == null)
            {
                if (accion == "editar")
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.telefonos_familiares_layout_editar, parent, false);
                }
                else if (accion == "eliminar")
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.telefonos_familiares_layout2, parent, false);
                }
            }

            // Both row layouts must contain a TextView with id text_telefono, because it is looked
            // up whichever layout was inflated.
            TextView tvTituloTelefono = view.FindViewById<TextView>(Resource.Id.text_telefono);
            tvTituloTelefono.Text = telefonos[position].NoTelefono;

            return view;
        }
    }
}
