// Stand-in for Android.App.Application / Service / ActionBar / NotificationManager / AlarmManager of Mono.Android, written from the app's callers.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The application context (the app's Application once the host created it).</summary>
        public static Context Context => (Context)AndroidHost.ApplicationInstance ?? Fallback;

        static readonly Context Fallback = new ContextWrapper();

        public virtual void OnCreate() { }
        public override Context ApplicationContext => this;

        internal readonly System.Collections.Generic.List<IActivityLifecycleCallbacks> LifecycleCallbacks = new System.Collections.Generic.List<IActivityLifecycleCallbacks>();

        public virtual void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { if (callback != null) LifecycleCallbacks.Add(callback); }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        internal int StartId;
        protected Service() { AttachBaseContext(AndroidHost.ApplicationInstance); }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { AttachBaseContext(AndroidHost.ApplicationInstance); }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
        public void StopSelf() => AndroidHost.StopService(this);
        /// <summary>
        /// The start id is ignored here, so the service always stops, unlike Android, which stops
        /// it only when startId matches the latest start request.
        /// </summary>
        public void StopSelf(int startId) => AndroidHost.StopService(this);
    }

    public class ActionBar : Java.Lang.Object
    {
        public virtual string Title { get; set; }
        public virtual string Subtitle { get; set; }
        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public virtual void SetHomeButtonEnabled(bool enabled) { }
        public virtual void Show() { IsShowing = true; }
        public virtual void Hide() { IsShowing = false; }
        public virtual bool IsShowing { get; private set; } = true;
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>
        /// This stub ignores context, requestCode and flags and always returns a new object, unlike
        /// Android, where NoCreate can give null and matching intents share one PendingIntent.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public void Cancel() { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }
}
