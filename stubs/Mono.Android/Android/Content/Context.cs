// Stand-in for Android.Content.Context / ContextWrapper of Mono.Android, written from the app's callers.
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string AccountService = "account";

        public Context() { }
        public Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext => AndroidHost.ApplicationInstance ?? this;
        public virtual Resources Resources => Resources.Instance;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual Java.IO.File FilesDir => AndroidHost.DataFile("files");
        public virtual Java.IO.File GetDatabasePath(string name) { var d = AndroidHost.DataFile("databases"); return new Java.IO.File(Path.Combine(d.Path, name)); }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        /// <summary>
        /// A new theme is made on every read, where Android keeps one theme per context.
        /// </summary>
        public virtual Resources.Theme Theme => Resources.NewTheme();
        public virtual AssetManager Assets => new AssetManager();

        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => Resources.StyledAttributes(set, attrs);
        /// <summary>
        /// The default style attribute and default style resource are ignored.
        /// </summary>
        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => Resources.StyledAttributes(set, attrs);
        public TypedArray ObtainStyledAttributes(int[] attrs) => Resources.StyledAttributes(null, attrs);

        public virtual object GetSystemService(string name) => AndroidHost.GetSystemService(this, name);

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this as Activity, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent service) => AndroidHost.StartService(this, service);
        public virtual bool StopService(Intent service) => AndroidHost.StopService(service);
        public virtual void SendBroadcast(Intent intent) => AndroidHost.SendBroadcast(this, intent);
        /// <summary>
        /// Always returns null, even where Android would give the last matching sticky broadcast.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { AndroidHost.RegisterReceiver(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.UnregisterReceiver(receiver);

        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) =>
            AndroidHost.Device.IsGranted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper() { }
        public ContextWrapper(Context @base) { baseContext = @base; }
        public ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>
        /// The base context is kept but no member reads it; calls still go to the host, where an
        /// Android wrapper forwards them to its base.
        /// </summary>
        protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { PackageName = context?.PackageName; ClassName = type.FullName; Type = type; }
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
    }
}
