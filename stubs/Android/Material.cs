// Stands in for the Material components library the app uses: floating action button,
// navigation view and tab layout.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton { public FloatingActionButton(Context context) : base(context) { } }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }

        public virtual IMenu Menu { get; } = new global::Android.Views.Menu();
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        // A person picks an item of the drawer's menu; true when the app handled it.
        public bool PerformItemSelected(IMenuItem item)
        {
            var e = new NavigationItemSelectedEventArgs(false, item);
            NavigationItemSelected?.Invoke(this, e);
            return e.Handled;
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}

namespace Google.Android.Material.Tabs
{
    // Tabs follow the pager they are set up with, and the pager follows the selected tab.
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        Tab selected;
        ViewPager pager;

        public TabLayout(Context context) : base(context) { }

        public int TabCount { get { return tabs.Count; } }
        public int SelectedTabPosition { get { return selected?.Position ?? -1; } }
        public int SelectedTabIndicatorColor { get; private set; }
        public int[] TabTextColors { get; private set; }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;

        public Tab GetTabAt(int index) { return index >= 0 && index < tabs.Count ? tabs[index] : null; }
        public void SetSelectedTabIndicatorColor(int color) { SelectedTabIndicatorColor = color; }
        public void SetTabTextColors(int normalColor, int selectedColor) { TabTextColors = new[] { normalColor, selectedColor }; }

        public void SetupWithViewPager(ViewPager viewPager)
        {
            pager = viewPager;
            tabs.Clear();
            PagerAdapter adapter = viewPager.Adapter;
            // Tabs are built once here; the real layout also rebuilds them when the adapter's data
            // or the pager's adapter changes.
            for (int i = 0; adapter != null && i < adapter.Count; i++)
                tabs.Add(new Tab(this, i).SetText(adapter.GetPageTitleFormatted(i)));
            selected = GetTabAt(viewPager.CurrentItem);
            viewPager.AddOnPageChangeListener(new PageListener(this));
        }

        internal void Select(Tab tab)
        {
            // Selecting the current tab again raises nothing here; the real layout reports it as
            // reselected.
            if (tab == selected) return;
            Tab old = selected;
            selected = tab;
            if (old != null) TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (pager != null) pager.CurrentItem = tab.Position;
        }

        sealed class PageListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            readonly TabLayout tabs;
            public PageListener(TabLayout tabs) { this.tabs = tabs; }
            public void OnPageScrollStateChanged(int state) { }
            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public void OnPageSelected(int position) { Tab t = tabs.GetTabAt(position); if (t != null) tabs.Select(t); }
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            internal Tab(TabLayout parent, int position) { this.parent = parent; Position = position; }
            public int Position { get; }
            public string Text { get; private set; }
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(Java.Lang.ICharSequence text) { Text = text?.ToString(); return this; }
            public void Select() { parent.Select(this); }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }
}

// Namespaces the app imports and takes no type from.
namespace Google.Android.Material.AppBar { internal static class NamespaceAnchor { } }
namespace Google.Android.Material.BottomNavigation { internal static class NamespaceAnchor { } }
namespace Google.Android.Material.BottomSheet { internal static class NamespaceAnchor { } }
namespace Google.Android.Material.Snackbar { internal static class NamespaceAnchor { } }
