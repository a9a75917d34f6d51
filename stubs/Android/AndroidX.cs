// Stands in for the AndroidX libraries the app uses: AppCompat (activity, action bar, alert
// dialog, toolbar), Core, DrawerLayout, Fragment, LocalBroadcastManager, SwipeRefreshLayout and
// ViewPager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public virtual ActionBar SupportActionBar { get; private set; }

        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    // The bar shows through the toolbar it was set from.
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public bool DisplayShowHomeEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUpEnabled = showHomeAsUp; }
        public void SetDisplayShowHomeEnabled(bool showHome) { DisplayShowHomeEnabled = showHome; }
        public void SetTitle(int resId) { Toolbar.Title = Host.Current.GetString(resId); }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        readonly AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout;

        /// <summary>
        /// The toolbar and both description ids are ignored in this stub. AndroidX's toggle makes
        /// the toolbar's navigation button open and close the drawer.
        /// </summary>
        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.drawerLayout = drawerLayout;
        }

        // The toggle shows the drawer's state; nothing is drawn here.
        public bool DrawerOpen { get; private set; }
        public virtual void SyncState() { DrawerOpen = drawerLayout.IsOpen; }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message, positiveText, negativeText;
            EventHandler<DialogClickEventArgs> positive, negative;
            View view;
            bool cancelable = true;

            public Builder(Context context) { this.context = context; }

            public virtual Builder SetTitle(string title) { this.title = title; return this; }
            public virtual Builder SetTitle(int titleId) { return SetTitle(Host.Current.GetString(titleId)); }
            public virtual Builder SetMessage(string message) { this.message = message; return this; }
            public virtual Builder SetMessage(int messageId) { return SetMessage(Host.Current.GetString(messageId)); }
            public virtual Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public virtual Builder SetView(View view) { this.view = view; return this; }

            public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positiveText = text; positive = handler; return this;
            }

            public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negativeText = text; negative = handler; return this;
            }

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(context) { Title = title };
                dialog.SetMessage(message);
                dialog.SetCancelable(cancelable);
                if (view != null) dialog.SetView(view);
                if (positiveText != null) dialog.SetButton(DialogButtonType.Positive, positiveText, positive);
                if (negativeText != null) dialog.SetButton(DialogButtonType.Negative, negativeText, negative);
                return dialog;
            }

            public virtual AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public virtual string Title { get; set; }
        public virtual void SetTitleTextColor(int color) { }
        public virtual void SetSubtitleTextColor(int color) { }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { activity.RequestPermissions(permissions, requestCode); }
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { return activity.ShouldShowRequestPermissionRationale(permission); }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) { return Host.Current.CheckSelfPermission(context, permission); }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context) { }

        public bool IsOpen { get; private set; }
        /// <summary>
        /// Listeners are kept but never told of anything in this stub, unlike AndroidX's
        /// DrawerLayout, which calls them as a drawer slides, opens or closes.
        /// </summary>
        public virtual void AddDrawerListener(IDrawerListener listener) { listeners.Add(listener); }
        /// <summary>
        /// In this stub IsOpen is only set false, with no listener told. AndroidX closes each open
        /// drawer and reports it closed to its listeners.
        /// </summary>
        public virtual void CloseDrawers() { IsOpen = false; }

        public interface IDrawerListener { }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragmentManager;
        public virtual FragmentManager SupportFragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this, null)); } }
    }

    public class Fragment : Java.Lang.Object
    {
        FragmentManager childManager;

        public FragmentActivity Activity { get; internal set; }
        public Context Context { get { return Activity; } }
        public Android.Content.Res.Resources Resources { get { return Activity.Resources; } }
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool IsAdded { get { return Activity != null && !Activity.IsFinishing; } }
        public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager(Activity, this)); } }
        public bool IsMenuVisible { get; private set; } = true;
        public virtual bool UserVisibleHint { get; set; } = true;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void SetMenuVisibility(bool menuVisible) { IsMenuVisible = menuVisible; }

        public virtual void StartActivity(Intent intent) { Activity.StartActivity(intent); }
        public virtual void StartActivityForResult(Intent intent, int requestCode) { Host.Current.StartActivity(Activity, intent, requestCode, this); }
    }

    // Fragments added to containers of the activity (or of a parent fragment's view).
    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly Fragment parent;
        readonly List<KeyValuePair<int, Fragment>> added = new List<KeyValuePair<int, Fragment>>();
        readonly List<Action> pending = new List<Action>();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

        public IReadOnlyList<Fragment> Fragments { get { return added.Select(a => a.Value).ToList(); } }

        public virtual FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

        public virtual Fragment FindFragmentById(int id)
        {
            return added.LastOrDefault(a => a.Key == id).Value;
        }

        // A <fragment> tag of a layout being inflated: the fragment goes in its place at once.
        public void AddFromLayout(int id, ViewGroup container, Fragment fragment) { Attach(id, container, fragment); }

        public virtual bool ExecutePendingTransactions()
        {
            List<Action> ops;
            lock (pending) { ops = pending.ToList(); pending.Clear(); }
            ops.ForEach(op => op());
            return ops.Count > 0;
        }

        internal void Enqueue(IEnumerable<Action> ops)
        {
            lock (pending) pending.AddRange(ops);
            Host.Current.Post(() => ExecutePendingTransactions());
        }

        // Creates the fragment's view and puts it in the container.
        internal void Attach(int containerViewId, ViewGroup container, Fragment fragment)
        {
            // Here a fragment gets OnCreate, OnCreateView and OnViewCreated but never OnResume.
            // AndroidX moves an added fragment on through start and resume along with its host.
            if (!added.Any(a => a.Value == fragment))
            {
                added.Add(new KeyValuePair<int, Fragment>(containerViewId, fragment));
                fragment.Activity = activity;
                fragment.OnCreate(null);
            }
            if (container == null)
                container = (parent != null ? parent.View?.FindViewById(containerViewId) : activity.FindViewById(containerViewId)) as ViewGroup;
            fragment.View = fragment.OnCreateView(activity.LayoutInflater, container, null);
            if (fragment.View == null) return;
            container?.AddView(fragment.View);
            fragment.OnViewCreated(fragment.View, null);
        }

        // Takes the fragment's view away; the fragment stays.
        internal void Detach(Fragment fragment)
        {
            if (fragment.View == null) return;
            fragment.View.Parent?.RemoveView(fragment.View);
            fragment.View = null;
            fragment.OnDestroyView();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        /// <summary>
        /// The tag is ignored in this stub, unlike AndroidX, which stores it so the fragment can be
        /// found by its tag.
        /// </summary>
        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() => manager.Attach(containerViewId, null, fragment));
            return this;
        }

        /// <summary>
        /// This stub always returns 0. AndroidX returns the back stack entry's id after
        /// addToBackStack, and a negative number otherwise.
        /// </summary>
        public virtual int Commit()
        {
            manager.Enqueue(ops);
            return 0;
        }
    }

    // One fragment per page, made once by GetItem; the current page's fragment is the visible one.
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        readonly FragmentManager fm;
        readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment>();
        Fragment primary;

        protected FragmentPagerAdapter(FragmentManager fm) { this.fm = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (!made.TryGetValue(position, out Fragment f))
            {
                made[position] = f = GetItem(position);
                if (f != primary) { f.SetMenuVisibility(false); f.UserVisibleHint = false; }
            }
            fm.Attach(container.Id, container, f);
            return f;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) { fm.Detach((Fragment)obj); }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj) { return ((Fragment)obj).View == view; }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            Fragment f = obj as Fragment;
            if (f == primary) return;
            if (primary != null) { primary.SetMenuVisibility(false); primary.UserVisibleHint = false; }
            primary = f;
            if (f != null) { f.SetMenuVisibility(true); f.UserVisibleHint = true; }
        }
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        public static LocalBroadcastManager GetInstance(Context context) { return instance; }

        // The app registers no receiver here, so there is none to take away.
        public void UnregisterReceiver(BroadcastReceiver receiver) { }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public virtual bool Refreshing { get; set; }
        public event EventHandler Refresh;

        // The pull-down gesture.
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) { throw new NotSupportedException("InstantiateItem must be overridden"); }
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { throw new NotSupportedException("DestroyItem must be overridden"); }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) { return null; }
    }

    // Keeps the current page and its neighbours made, as a pager does.
    public class ViewPager : ViewGroup
    {
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        PagerAdapter adapter;
        int current;

        public ViewPager(Context context) : base(context) { }

        public virtual PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                foreach (var i in items) adapter.DestroyItem(this, i.Key, i.Value);
                items.Clear();
                adapter = value;
                current = 0;
                Host.Current.Post(Populate);
            }
        }

        public virtual int CurrentItem { get { return current; } set { SetCurrentItem(value, true); } }

        // What the adapter made for the current page (a fragment, for fragment adapters).
        public Java.Lang.Object CurrentObject { get { return items.TryGetValue(current, out Java.Lang.Object o) ? o : null; } }

        /// <summary>
        /// In this stub smoothScroll is ignored and listeners hear only OnPageSelected. AndroidX's
        /// ViewPager also reports scroll state and scroll offsets while a smooth scroll runs.
        /// </summary>
        public virtual void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current) return;
            current = item;
            Populate();
            foreach (var l in listeners.ToList()) l.OnPageSelected(item);
        }

        public virtual void AddOnPageChangeListener(IOnPageChangeListener listener) { listeners.Add(listener); }

        void Populate()
        {
            if (adapter == null) return;
            foreach (int i in items.Keys.Where(i => Math.Abs(i - current) > 1).ToList())
            {
                adapter.DestroyItem(this, i, items[i]);
                items.Remove(i);
            }
            for (int i = Math.Max(0, current - 1); i <= Math.Min(adapter.Count - 1, current + 1); i++)
                if (!items.ContainsKey(i)) items[i] = adapter.InstantiateItem(this, i);
            if (items.TryGetValue(current, out Java.Lang.Object primary)) adapter.SetPrimaryItem(this, current, primary);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}

// Namespaces the app imports and takes no type from.
namespace AndroidX.AppCompat.Content.Res { internal static class NamespaceAnchor { } }
namespace AndroidX.AppCompat.Graphics.Drawable { internal static class NamespaceAnchor { } }
namespace AndroidX.CoordinatorLayout.Widget { internal static class NamespaceAnchor { } }
namespace AndroidX.Core.Net { internal static class NamespaceAnchor { } }
namespace AndroidX.Core.View { internal static class NamespaceAnchor { } }
