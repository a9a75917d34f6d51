/*
 * Hands a pager a fixed set of fragments and gives each page an icon in place of a text title. The
 * icons array holds drawable resource ids parallel to fragments, and Count follows fragments
 * alone. GetPageTitleFormatted turns the id at a position into a one-character span that draws the
 * icon.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.AppBar;
using Google.Android.Material.FloatingActionButton;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using Java.IO;
using static AndroidX.ViewPager.Widget.ViewPager;
using Android.Text.Style;
using Android.Graphics;
using Android.Text;

namespace DormeVel.Droid.Utils
{
    public class TabsFragmentPagerAdapter : FragmentPagerAdapter
    {
        private readonly Fragment[] fragments;
        private readonly int[] icons;

        public TabsFragmentPagerAdapter(FragmentManager fm, Fragment[] fragments, int[] icons): base(fm)
        {
            this.fragments = fragments;
            this.icons = icons;
        }

        public override int Count => fragments.Length;

        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // The span draws the drawable at its bounds, so the bounds are set to its intrinsic
            // size first; the span then covers the single space, index 0 to 1.
            var image = Android.App.Application.Context.Resources.GetDrawable(icons[position]);
            image.SetBounds(0, 0, image.IntrinsicWidth, image.IntrinsicHeight);
            var sb = new SpannableString(" ");
            var imageSpan = new ImageSpan(image, SpanAlign.Bottom);
            sb.SetSpan(imageSpan, 0, 1, SpanTypes.ExclusiveExclusive);
            return sb;
        }
    }
}
