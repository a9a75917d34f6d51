// Stands in for Android.Widget of Mono.Android: the views the app's layouts hold, adapters, toasts.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public virtual string Text
        {
            get { return text; }
            set
            {
                string old = text;
                text = value ?? "";
                // Text listeners hear only a real change in this stub, unlike Android's TextView,
                // which tells its text watchers on every setText, even when the new text equals
                // the old.
                if (old != text) TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
            }
        }

        public virtual string Hint { get; set; }
        public virtual float TextSize { get; set; }
        public IOnEditorActionListener EditorActionListener { get; private set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetText(int resid) { Text = Host.Current.GetString(resid); }
        /// <summary>
        /// The color is dropped in this stub, unlike Android, which applies it to the text.
        /// </summary>
        public virtual void SetTextColor(Color color) { }

        public virtual void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = TypedValue.ApplyDimension(unit, size, Context.Resources.DisplayMetrics);
        }

        public virtual void SetOnEditorActionListener(IOnEditorActionListener l) { EditorActionListener = l; }

        // The keyboard's action key: the listener gets it.
        public virtual void OnEditorAction(ImeAction actionCode) { EditorActionListener?.OnEditorAction(this, actionCode, null); }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }

    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        // A suggestion picked from the list.
        public void PerformCompletion(int position)
        {
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, Adapter?.GetItemId(position) ?? position));
        }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener listener;

        public CompoundButton(Context context) : base(context) { }

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
            }
        }

        public virtual void Toggle() { Checked = !Checked; }
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }

        public virtual void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) { this.listener = listener; }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }
    }

    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } }

    public class RadioButton : CompoundButton { public RadioButton(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Bitmap ImageBitmap { get; private set; }
        public int ImageResource { get; private set; }
        public virtual void SetImageBitmap(Bitmap bm) { ImageBitmap = bm; ImageResource = 0; }
        public virtual void SetImageResource(int resId) { ImageResource = resId; ImageBitmap = null; }
    }

    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        // A progress bar comes with the platform's spinning drawable.
        public virtual Drawable IndeterminateDrawable { get; set; } = new Drawable(0);
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DateTime DateTime { get; set; } = DateTime.Today;
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        // It opens at the current time, as on a phone.
        public virtual int Hour { get; set; } = DateTime.Now.Hour;
        public virtual int Minute { get; set; } = DateTime.Now.Minute;
    }

    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }

    public class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        // The id of the checked radio button in the group, -1 for none.
        public int CheckedRadioButtonId
        {
            get
            {
                for (int i = 0; i < ChildCount; i++)
                    if (GetChildAt(i) is RadioButton r && r.Checked) return r.Id;
                return -1;
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }

        // Nothing is measured here, so there is nothing to scroll.
        public virtual bool FullScroll(FocusSearchDirection direction) { return false; }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public virtual int SelectedItemPosition { get; protected set; } = -1;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        protected void OnItemSelected(int position, long id)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, id));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }

        public virtual ChoiceMode ChoiceMode { get; set; }

        /// <summary>
        /// Nothing is recorded in this stub, unlike Android's AbsListView, which keeps the item's
        /// checked state when the list has a choice mode.
        /// </summary>
        public virtual void SetItemChecked(int position, bool value) { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public virtual IListAdapter Adapter { get; set; }
    }

    public abstract class AbsSpinner : AdapterView
    {
        ISpinnerAdapter adapter;

        protected AbsSpinner(Context context) : base(context) { }

        // A new adapter selects its first item, if it has one.
        public virtual ISpinnerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                SelectedItemPosition = adapter != null && adapter.Count > 0 ? 0 : -1;
            }
        }

        // A change of item is told to ItemSelected.
        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            OnItemSelected(position, adapter?.GetItemId(position) ?? position);
        }
    }

    public class Spinner : AbsSpinner { public Spinner(Context context) : base(context) { } }

    public interface IAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public abstract class ArrayAdapter : BaseAdapter { }

    // Each row is the given layout's text view showing the item's ToString().
    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly List<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            resource = textViewResourceId;
            this.objects = new List<T>(objects);
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }

        public override int Count { get { return objects.Count; } }
        public T this[int position] { get { return objects[position]; } }
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // A row that is not itself a TextView gets its first nested TextView filled in this
            // stub. Android's ArrayAdapter, built with a resource and no field id, throws an
            // IllegalStateException instead.
            TextView text = row as TextView ?? FirstTextView(row as ViewGroup);
            if (text != null) text.Text = objects[position]?.ToString();
            return row;
        }

        static TextView FirstTextView(ViewGroup group)
        {
            for (int i = 0; group != null && i < group.ChildCount; i++)
            {
                View child = group.GetChildAt(i);
                TextView t = child as TextView ?? FirstTextView(child as ViewGroup);
                if (t != null) return t;
            }
            return null;
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration) { Context = context; Text = text; Duration = duration; }
        public Context Context { get; }
        public string Text { get; }
        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(context, text, duration); }
        public virtual void Show() { Host.Current.Show(this); }
    }
}
