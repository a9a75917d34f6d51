// Stands in for Android.Views, Android.Views.Animations and Android.Views.InputMethods of
// Mono.Android: the view tree, menus, inflaters, keys, touches, gestures and animations.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum FocusSearchDirection { Down = 130 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Clickable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual float TranslationY { get; set; }
        /// <summary>
        /// A view starts with wrap-content parameters here, while on Android LayoutParameters is
        /// null until the view is added to a parent.
        /// </summary>
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        /// <summary>
        /// Always null in this stub, as Android gives only for a view that is not attached to a
        /// window.
        /// </summary>
        public virtual IBinder WindowToken { get { return null; } }
        public Animation Animation { get; private set; }
        public bool IsFocused { get; private set; }

        float y;
        public virtual float GetY() { return y; }
        public virtual void SetY(float y) { this.y = y; }

        /// <summary>
        /// Both do nothing in this stub, while on Android they change the drawn background and the
        /// padding.
        /// </summary>
        public virtual void SetBackgroundColor(Color color) { }
        public virtual void SetPadding(int left, int top, int right, int bottom) { }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        // Takes the focus from whichever view of the same tree has it.
        public bool RequestFocus()
        {
            // Unlike Android, focus is taken and true returned whether or not the view is
            // focusable, visible or enabled.
            View root = this;
            while (root.Parent != null) root = root.Parent;
            View focused = root.FindFocus();
            if (focused == this) return true;
            focused?.ClearFocus();
            IsFocused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (!IsFocused) return;
            IsFocused = false;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public virtual View FindFocus() { return IsFocused ? this : null; }

        public View FindViewById(int id) { return FindViewTraversal(id); }
        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }
        protected virtual View FindViewTraversal(int id) { return Id == id ? this : null; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Host.Current.PostDelayed(action, delayMillis);
            return true;
        }

        /// <summary>
        /// Nothing is dispatched and false is always returned, while Android passes the event to
        /// listeners and OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) { return false; }

        // The listener hears the start now and the end once the animation's time has passed.
        public virtual void StartAnimation(Animation animation)
        {
            Animation = animation;
            // The start is heard at once rather than on the next drawn frame, and no frames are
            // drawn before the end.
            animation.Listener?.OnAnimationStart(animation);
            Host.Current.PostDelayed(() => animation.Listener?.OnAnimationEnd(animation), animation.Duration);
        }

        public virtual void ClearAnimation() { Animation = null; }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount { get { return children.Count; } }
        public virtual View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }
        public virtual int IndexOfChild(View child) { return children.IndexOf(child); }

        public virtual void AddView(View child) { AddView(child, -1); }

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            // An index above the child count appends here, where Android throws
            // IndexOutOfBoundsException.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (View child in children) child.Parent = null;
            children.Clear();
        }

        protected override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (View child in children)
            {
                View found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        public override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (View child in children)
            {
                View found = child.FindFocus();
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }



    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context)
        {
            return context is Android.App.Activity a ? a.LayoutInflater : new LayoutInflater(context);
        }

        public virtual View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        // Attached to root, the tree goes in it and root is returned, as on the device.
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Host.Current.Inflate(context, resource, root);
            if (!attachToRoot || root == null) return view;
            root.AddView(view);
            return root;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        internal MenuInflater(Context context) { this.context = context; }
        public virtual void Inflate(int menuRes, IMenu menu) { Host.Current.InflateMenu(context, menuRes, menu); }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        IMenuItem SetTitle(int title);
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
    }

    // The menus the device makes for the options menu and for navigation views.
    public class Menu : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();

        /// <summary>
        /// groupId and order are ignored, so items keep the order they were added in, where Android
        /// sorts them by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) { return items.Find(i => i.ItemId == id); }
        public IMenuItem GetItem(int index) { return items[index]; }
        public int Size() { return items.Count; }

        sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            public MenuItem(int itemId, string title) { ItemId = itemId; Title = title; }
            public int ItemId { get; }
            public string Title { get; private set; }
            public bool IsVisible { get; private set; } = true;
            public IMenuItem SetTitle(int title) { Title = Host.Current.GetString(title); return this; }
            public IMenuItem SetTitle(string title) { Title = title; return this; }
            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        }
    }

    public enum Keycode { Back = 4, Enter = 66 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(Keycode keyCode) { KeyCode = keyCode; }
        public Keycode KeyCode { get; }

        // "KEYCODE_BACK" gives Keycode.Back.
        public static Keycode KeyCodeFromString(string symbolicName)
        {
            // Names other than BACK and ENTER give 0 here, though Android knows them.
            string name = symbolicName.StartsWith("KEYCODE_") ? symbolicName.Substring(8) : symbolicName;
            return Enum.TryParse(name.Replace("_", ""), true, out Keycode k) ? k : 0;
        }
    }

    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, PointerDown = 5, PointerUp = 6, Mask = 255 }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float[] xs, ys;

        // One (x, y) per pointer down.
        public MotionEvent(MotionEventActions action, long eventTime, float[] xs, float[] ys)
        {
            Action = action;
            EventTime = eventTime;
            this.xs = xs;
            this.ys = ys;
        }

        public MotionEventActions Action { get; }
        public long EventTime { get; }
        public int PointerCount { get { return xs.Length; } }
        public float GetX(int i) { return xs[i]; }
        public float GetY(int i) { return ys[i]; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        const long DoubleTapTimeout = 300;
        readonly IOnGestureListener listener;
        long lastDown = long.MinValue;

        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }

        // Two downs within the double-tap time make a double tap.
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if ((e.Action & MotionEventActions.Mask) != MotionEventActions.Down) return false;
            // Only the time between downs is checked, unlike Android, which also needs an up
            // between them, a minimum gap and a short distance.
            bool doubleTap = e.EventTime - lastDown <= DoubleTapTimeout;
            lastDown = doubleTap ? long.MinValue : e.EventTime;
            return doubleTap && listener is SimpleOnGestureListener s && s.OnDoubleTap(e);
        }

        public interface IOnGestureListener { }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDoubleTap(MotionEvent e) { return false; }
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        readonly IOnScaleGestureListener listener;
        bool inProgress;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { this.listener = listener; }

        public virtual float CurrentSpan { get; private set; }
        public virtual long EventTime { get; private set; }

        // A scale lasts while two pointers are down; the span is the distance between them.
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            EventTime = e.EventTime;
            if (e.PointerCount >= 2)
                CurrentSpan = (float)Math.Sqrt(Math.Pow(e.GetX(1) - e.GetX(0), 2) + Math.Pow(e.GetY(1) - e.GetY(0), 2));
            MotionEventActions action = e.Action & MotionEventActions.Mask;
            if (action == MotionEventActions.PointerDown && e.PointerCount >= 2 && !inProgress)
                inProgress = listener.OnScaleBegin(this);
            else if (action == MotionEventActions.Move && inProgress)
                listener.OnScale(this);
            else if ((action == MotionEventActions.PointerUp || action == MotionEventActions.Up) && inProgress)
            {
                inProgress = false;
                listener.OnScaleEnd(this);
            }
            return true;
        }

        public interface IOnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public virtual long Duration { get; set; }
        public virtual bool FillAfter { get; set; }
        public virtual bool FillEnabled { get; set; }
        public IAnimationListener Listener { get; private set; }
        public void SetAnimationListener(IAnimationListener listener) { Listener = listener; }

        public interface IAnimationListener
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
            FromXDelta = fromXDelta; ToXDelta = toXDelta; FromYDelta = fromYDelta; ToYDelta = toYDelta;
        }
        public float FromXDelta { get; }
        public float ToXDelta { get; }
        public float FromYDelta { get; }
        public float ToYDelta { get; }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) { return Host.Current.LoadAnimation(context, id); }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    // The device has no soft keyboard to hide.
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { return false; }
    }
}
