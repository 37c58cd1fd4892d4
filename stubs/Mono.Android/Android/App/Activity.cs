// Stand-in for Android.App.Activity of Mono.Android: its lifecycle is run by the host's activity manager (AndroidHost).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
        public ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Activity : ContextThemeWrapper
    {
        public const int ResultOk = -1;
        public const int ResultCanceled = 0;

        View contentView;
        Window window;
        MenuImpl optionsMenu;
        string title;

        public Activity() { }
        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        // ------------------------------------------------ host-facing state

        internal Activity ResultCaller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        public bool IsStarted { get; private set; }
        public bool IsResumed { get; private set; }
        public bool IsDestroyed { get; private set; }
        public bool IsFinishing { get; private set; }

        internal void Attach(Intent intent, Activity resultCaller, int requestCode)
        {
            Intent = intent;
            ResultCaller = resultCaller;
            RequestCode = requestCode;
            AttachBaseContext(AndroidHost.ApplicationInstance);
            title = AndroidHost.Manifest.LabelOf(GetType());
        }

        void Callbacks(Action<Application.IActivityLifecycleCallbacks> call)
        {
            var app = AndroidHost.ApplicationInstance;
            if (app == null) return;
            foreach (var c in app.LifecycleCallbacks.ToArray()) call(c);
        }

        internal void PerformCreate(Bundle state) { OnCreate(state); Callbacks(c => c.OnActivityCreated(this, state)); PerformPostCreate(state); }
        internal virtual void PerformPostCreate(Bundle state) { OnPostCreate(state); }
        internal void PerformStart() { IsStarted = true; OnStart(); Callbacks(c => c.OnActivityStarted(this)); }
        internal void PerformRestart() { OnRestart(); }
        internal void PerformResume() { IsResumed = true; OnResume(); Callbacks(c => c.OnActivityResumed(this)); OnPostResume(); }
        internal void PerformPause() { IsResumed = false; OnPause(); Callbacks(c => c.OnActivityPaused(this)); }
        internal void PerformStop() { IsStarted = false; OnStop(); Callbacks(c => c.OnActivityStopped(this)); }
        internal void PerformDestroy() { IsDestroyed = true; IsFinishing = true; OnDestroy(); Callbacks(c => c.OnActivityDestroyed(this)); }
        internal void PerformNewIntent(Intent intent) { OnNewIntent(intent); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        /// <summary>Host-facing: the options menu as last built by OnCreateOptionsMenu/OnPrepareOptionsMenu.</summary>
        public IMenu OptionsMenu
        {
            get
            {
                if (optionsMenu == null)
                {
                    optionsMenu = new MenuImpl(this);
                    OnCreateOptionsMenu(optionsMenu);
                }
                OnPrepareOptionsMenu(optionsMenu);
                return optionsMenu;
            }
        }

        /// <summary>Host-facing: selects an options menu item as a tap would.</summary>
        public bool SelectOptionsItem(IMenuItem item) => item.Invoke() || OnOptionsItemSelected(item);

        // ------------------------------------------------ lifecycle

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void InvalidateOptionsMenu() { optionsMenu = null; AndroidHost.OnScreenChanged(); }

        // ------------------------------------------------ state

        public virtual Intent Intent { get; set; }
        public Application Application => AndroidHost.ApplicationInstance;
        public virtual string Title { get => title; set { title = value; AndroidHost.OnScreenChanged(); } }
        public Java.Lang.ICharSequence TitleFormatted { get => title == null ? null : new Java.Lang.String(title); set => Title = value?.ToString(); }
        public void SetTitle(int titleId) { Title = GetString(titleId); }
        public virtual Window Window => window ??= new Window(this);
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        /// <summary>
        /// Always null in this stub, whereas Android returns the window's action bar when the theme
        /// provides one.
        /// </summary>
        public virtual ActionBar ActionBar => null;
        /// <summary>
        /// Fixed to false here; Android returns true while the activity is being destroyed to be
        /// recreated for a configuration change.
        /// </summary>
        public virtual bool IsChangingConfigurations => false;

        /// <summary>Host-facing: the content view set by SetContentView.</summary>
        public View ContentView => contentView;

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public virtual void SetContentView(View view)
        {
            contentView = view;
            view?.AttachTo(this);
            AndroidHost.OnScreenChanged();
        }

        public virtual T FindViewById<T>(int id) where T : View => contentView?.FindViewById<T>(id);
        public virtual View FindViewById(int id) => contentView?.FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.IsUiThread) action();
            else AndroidHost.Post(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        // ------------------------------------------------ navigation

        public override void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);

        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void SetResult([GeneratedEnum] Result resultCode) { ResultCode = resultCode; ResultData = null; }

        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish() => FinishThis();

        /// <summary>The framework's own finish, which an app's Finish() override does not reach.</summary>
        void FinishThis()
        {
            if (IsDestroyed) return;
            IsFinishing = true;
            AndroidHost.FinishActivity(this);
        }

        /// <summary>As on Android: this activity and those below it in the task finish, without calling their Finish().</summary>
        public virtual void FinishAffinity()
        {
            foreach (var a in AndroidHost.Stack)
            {
                a.FinishThis();
                if (a == this) break;
            }
        }

        /// <summary>
        /// Ignored here; Android applies these animations to the coming transition.
        /// </summary>
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }

        /// <summary>
        /// No permission prompt is shown, unlike Android: each permission is answered granted or
        /// denied from the host's device state, and the callback is posted to the UI queue.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = Array.ConvertAll(permissions, p => AndroidHost.Device.IsGranted(p) ? Permission.Granted : Permission.Denied);
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>
        /// Always false in this stub; Android returns true after an earlier denial that the user
        /// did not make final.
        /// </summary>
        public virtual bool ShouldShowRequestPermissionRationale(string permission) => false;
    }
}
