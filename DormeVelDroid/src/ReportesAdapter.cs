/*
 * Serves rows to a list view straight from the list it was given. Count and the indexer read that
 * list, and GetView reuses a recycled row when one is passed in.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using DormeVel.Rest.Modelo.Poliza;

namespace DormeVel.Droid
{

    /// <summary>
    /// Adapter for a policy's claim reports: each row shows the report number and its cause.
    /// </summary>
    public class ReportesAdapter : BaseAdapter<Siniestro>
    {
        readonly Activity context;
        /// <summary>
        /// Kept as passed, not copied, so later changes to the caller's list show up the next time
        /// rows are asked for.
        /// </summary>
        readonly List<Siniestro> reportes;

        public ReportesAdapter(Activity context, List<Siniestro> reportes)
        {
            this.context = context;
            this.reportes = reportes;
        }

        public override Siniestro this[int position]
        {
            get
            {
                return reportes[position];
            }
        }

        public override int Count
        {
            get
            {
                return reportes.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as the id, so ids do not stay with a report if the list is
            // reordered.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            // A recycled row still shows an earlier report, so both texts below are always
            // overwritten.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.layout_reportes, parent, false);
            }

            view.FindViewById<TextView>(Resource.Id.text_numero_reporte).Text = reportes[position].reporte;
            view.FindViewById<TextView>(Resource.Id.text_causa).Text = reportes[position].causa;

            return view;
        }
    }
}
