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
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }
        public override Context ApplicationContext => this;

        internal readonly System.Collections.Generic.List<IActivityLifecycleCallbacks> LifecycleCallbacks = new System.Collections.Generic.List<IActivityLifecycleCallbacks>();

        public virtual void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { if (callback != null) LifecycleCallbacks.Add(callback); }
        public virtual void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Remove(callback);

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

        public static Android.OS.Handler SynchronizationContextHandler => new Android.OS.Handler(Looper.MainLooper);
    }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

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
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public void StopSelf() => AndroidHost.StopService(this);
        public void StopSelf(int startId) => AndroidHost.StopService(this);
        public void StartForeground(int id, Notification notification) { ForegroundNotification = notification; }
        public void StopForeground(bool removeNotification) { ForegroundNotification = null; }
        public Notification ForegroundNotification { get; private set; }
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

    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public int SmallIcon { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public void Cancel() { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) { Android.Util.Log.Info("Notification", id + ": " + notification?.Title + " " + notification?.Text); }
        public void Cancel(int id) { }
        public void CancelAll() { }
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHalfHour = 1800000;
        public const long IntervalHour = 3600000;
        public const long IntervalDay = 86400000;
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) { }
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) { }
        public void Cancel(PendingIntent operation) { }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }
}
