/*
 * Hands a pager a fixed set of fragments and gives each page the text title stored at the same
 * index in the titles array. Both arrays are kept as passed, and Count follows fragments alone, so
 * titles needs an entry for every fragment index.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace DormeVel.Droid.Utils
{
    public class SubTabsFragmentAdapter : FragmentPagerAdapter
    {
        private readonly Fragment[] fragments;
        private readonly Java.Lang.ICharSequence[] titles;

        public SubTabsFragmentAdapter(FragmentManager fm, Fragment[] fragments, Java.Lang.ICharSequence[] titles) : base(fm)
        {
            this.fragments = fragments;
            this.titles = titles;
        }

        public override int Count => fragments.Length;

        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return titles[position];
        }
    }
}
