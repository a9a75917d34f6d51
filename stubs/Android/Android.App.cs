// Stands in for Android.App of Mono.Android: activities, the application, dialogs, the old
// fragments, services, notifications and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : Context
    {
        View content;
        LayoutInflater inflater;
        MenuInflater menuInflater;
        FragmentManager fragmentManager;

        public virtual Intent Intent { get; set; }
        public virtual string Title { get; set; }
        public virtual Application Application { get { return Application.Instance; } }
        public virtual LayoutInflater LayoutInflater { get { return inflater ?? (inflater = new LayoutInflater(this)); } }
        public virtual MenuInflater MenuInflater { get { return menuInflater ?? (menuInflater = new MenuInflater(this)); } }
        public virtual FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); } }

        // The view tree SetContentView made; the focused view in it.
        public View ContentView { get { return content; } }
        public virtual View CurrentFocus { get { return content?.FindFocus(); } }

        public bool IsFinishing { get; private set; }
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnLowMemory() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        // The back key is taken, and OnBackPressed follows when it is let go; other keys are not.
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) { return keyCode == Keycode.Back; }
        public virtual void OnBackPressed() { Finish(); }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // Lets the device run the lifecycle, which the app keeps protected.
        public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        public void PerformRestart() { OnRestart(); }
        public void PerformResume() { OnResume(); }
        public void PerformPause() { OnPause(); }
        public void PerformStop() { OnStop(); }
        public void PerformDestroy() { OnDestroy(); }
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        public virtual void SetContentView(int layoutResID) { content = LayoutInflater.Inflate(layoutResID, null); }
        public virtual View FindViewById(int id) { return content?.FindViewById(id); }
        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

        public virtual void StartActivityForResult(Intent intent, int requestCode) { Host.Current.StartActivity(this, intent, requestCode, null); }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Host.Current.Finish(this);
        }

        /// <summary>
        /// Always posts the action to run later, even when called on the main thread; Android's
        /// runOnUiThread runs it at once in that case.
        /// </summary>
        public void RunOnUiThread(Action action) { Host.Current.Post(action); }

        public void RequestPermissions(string[] permissions, int requestCode) { Host.Current.RequestPermissions(this, permissions, requestCode); }
        public virtual bool ShouldShowRequestPermissionRationale(string permission) { return Host.Current.ShouldShowRequestPermissionRationale(this, permission); }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Context
    {
        // The one application object of the process.
        public static Application Instance { get; set; } = new Application();
        public static Context Context { get { return Instance; } }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool MultiProcess { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    // A dialog's views live in its own content; Show and Dismiss put it on and off the screen.
    public class Dialog : Java.Lang.Object
    {
        protected readonly LinearLayout content;

        public Dialog(Context context)
        {
            Context = context;
            content = new LinearLayout(context);
        }

        public Context Context { get; }
        public View Content { get { return content; } }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;

        public virtual View FindViewById(int id) { return content.FindViewById(id); }
        public virtual void SetCancelable(bool flag) { Cancelable = flag; }

        public virtual void Show()
        {
            IsShowing = true;
            Host.Current.Show(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.Current.Dismiss(this);
        }
    }

    // Title, message and up to two buttons (Android.Resource.Id.Button1 positive, Button2 negative).
    public class AlertDialog : Dialog
    {
        readonly TextView message;
        readonly Button positive, negative;

        public AlertDialog(Context context) : base(context)
        {
            message = new TextView(context) { Id = Android.Resource.Id.Message };
            positive = new Button(context) { Id = Android.Resource.Id.Button1, Visibility = ViewStates.Gone };
            negative = new Button(context) { Id = Android.Resource.Id.Button2, Visibility = ViewStates.Gone };
            content.AddView(message);
            content.AddView(positive);
            content.AddView(negative);
        }

        public string Title { get; set; }
        public string Message { get { return message.Text; } }

        public virtual void SetMessage(string message) { this.message.Text = message; }
        /// <summary>
        /// Ignores the view in this stub; Android's AlertDialog shows it in place of the title.
        /// </summary>
        public void SetCustomTitle(View customTitleView) { }
        public void SetView(View view) { content.AddView(view, 1); }

        public Button GetButton(int whichButton)
        {
            return whichButton == (int)DialogButtonType.Positive ? positive : whichButton == (int)DialogButtonType.Negative ? negative : null;
        }

        // A pressed button calls its handler, then closes the dialog.
        public void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Button button = GetButton((int)which);
            button.Text = text;
            button.Visibility = ViewStates.Visible;
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs((int)which));
                Dismiss();
            };
        }
    }

    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// Adds nothing to AlertDialog here, so no progress indicator appears; Android's
        /// ProgressDialog shows a spinning one by default.
        /// </summary>
        public ProgressDialog(Context context) : base(context) { }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }

        public virtual FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

        // Creates the fragment's view and puts it in its container.
        internal void Add(int containerViewId, Fragment fragment)
        {
            fragment.Activity = activity;
            fragment.OnCreate(null);
            ViewGroup container = activity.FindViewById(containerViewId) as ViewGroup;
            fragment.View = fragment.OnCreateView(activity.LayoutInflater, container, null);
            if (fragment.View != null) container?.AddView(fragment.View);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        /// <summary>
        /// The tag is dropped here; Android keeps it so FindFragmentByTag can find the fragment
        /// later.
        /// </summary>
        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() => manager.Add(containerViewId, fragment));
            return this;
        }

        // The changes run on the main thread, after the caller's code.
        public virtual int Commit()
        {
            // Returns 0 here. Android returns the back stack entry id, or a negative number when
            // the transaction was not added to the back stack.
            Host.Current.Post(() => ops.ForEach(op => op()));
            return 0;
        }
    }

    public abstract class Service : Context
    {
        // Lets the device hand over an intent.
        public virtual void PerformStart(Intent intent) { }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name) { Name = name; }
        public string Name { get; }
        protected abstract void OnHandleIntent(Intent intent);
        public override void PerformStart(Intent intent) { OnHandleIntent(intent); }
    }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000, OneShot = 0x40000000 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, Intent intent, PendingIntentFlags flags) { Context = context; Intent = intent; Flags = flags; }
        public Context Context { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, intent, flags);
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public NotificationDefaults Defaults { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }

        public abstract class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            public BigTextStyle SetSummaryText(string cs) { return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) { n.Defaults = defaults; return this; }
            /// <summary>
            /// SetSmallIcon, SetStyle and SetSubText keep nothing here. On Android they set the
            /// icon, the expanded style and the sub text, and posting a notification with no small
            /// icon fails.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetStyle(Style style) { return this; }
            public Builder SetSubText(string text) { return this; }
            public Notification Build() { return n; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) { Host.Current.Notify(id, notification); }
    }
}
