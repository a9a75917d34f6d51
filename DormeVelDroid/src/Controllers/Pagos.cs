/*
 * Shows two sub-tabs, policies and deductible, in a ViewPager with a TabLayout bound to it. The
 * layout is inflated once and kept in view, so later OnCreateView calls attach a new adapter with
 * fresh child fragments to the same view. OnDestroy clears the content and drops the view.
 */
using AndroidX.Fragment.App;

using Android.Widget;
using Android.Views;
using Android.Graphics;

using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;
using Android.OS;
using DormeVel.Droid.Utils;
using Java.Lang;
using Android.Runtime;
using DormeVel.ResX;

namespace DormeVel.Droid.Controllers
{
    public class Pagos : Fragment
    {
        View view;
        private RelativeLayout pagos_content;

        public override void OnDestroy()
        {
            base.OnDestroy();
            pagos_content.RemoveAllViews();
            view = null;
            System.GC.Collect();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Fragment[] subtabsfragments = new Fragment[]
            {
                new PagosPolizas(),
                new PagosDeducible()
            };
            // Titles are in the same order as the fragments, so index 0 pairs Polizas with
            // PagosPolizas and index 1 pairs Deducible with PagosDeducible.
            ICharSequence[] titlefragments = CharSequence.ArrayFromStringArray(new string[] { RecursosApp.Polizas, RecursosApp.Deducible });

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.frg_pagos, container, false);
            }
            pagos_content = (RelativeLayout)view.FindViewById(Resource.Id.pagos_content);
            ViewPager pager = (ViewPager)view.FindViewById(Resource.Id.pagerDeducible);
            // Uses ChildFragmentManager because the pages are nested inside this fragment.
            pager.Adapter = new SubTabsFragmentAdapter(this.ChildFragmentManager, subtabsfragments, titlefragments);

            TabLayout submenutabs = (TabLayout)view.FindViewById(Resource.Id.tabs);
            submenutabs.SetSelectedTabIndicatorColor(Color.ParseColor("#00818A"));
            submenutabs.SetTabTextColors(Color.ParseColor("#C8C8C8"), Color.ParseColor("#910580"));
            submenutabs.SetBackgroundColor(Color.ParseColor("#EBECEC"));
            // Creates one tab per adapter page, labelled with the adapter titles, and keeps tab
            // and page selection in step.
            submenutabs.SetupWithViewPager(pager);

            return view;
        }

    }
}
