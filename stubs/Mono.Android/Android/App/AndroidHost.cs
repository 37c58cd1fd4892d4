// Host-facing part of the Android stand-in (no Android API): app start-up, data folder, activity manager, dialogs, services, receivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;

namespace Android.App
{
    public static partial class AndroidHost
    {
        static readonly object gate = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        static string dataDir;

        public static Assembly AppAssembly { get; private set; }
        public static Type ResourceClass { get; private set; }
        public static Application ApplicationInstance { get; internal set; }
        public static DeviceState Device { get; } = new DeviceState();
        public static ManifestInfo Manifest { get; } = new ManifestInfo();

        public static string PackageName => Manifest.PackageName ?? AppAssembly?.GetName().Name?.ToLowerInvariant() ?? "app";

        /// <summary>The device's data folder (shared preferences, files, databases, log).</summary>
        public static string DataDir
        {
            get
            {
                if (dataDir == null) { dataDir = Path.GetFullPath("device-data"); Directory.CreateDirectory(dataDir); }
                return dataDir;
            }
        }

        public static Java.IO.File DataFile(string relative)
        {
            var p = Path.Combine(DataDir, relative);
            Directory.CreateDirectory(p);
            return new Java.IO.File(p);
        }

        /// <summary>
        /// Called by the device before it creates the Application: sets the data folder, finds the app's Resource class
        /// (a type named Resource in the assembly's root namespace) and the Resources/ folder next to the assembly.
        /// </summary>
        public static void Initialize(Assembly appAssembly, string dataDirectory)
        {
            ResetSession();
            AppAssembly = appAssembly;
            // The assemblies the app references hold view types its layouts name (the signature pad, for one):
            // load them now, as the runtime would before inflating.
            foreach (var reference in appAssembly?.GetReferencedAssemblies() ?? new AssemblyName[0])
            {
                try { Assembly.Load(reference); } catch (Exception) { }
            }
            dataDir = Path.GetFullPath(dataDirectory ?? "device-data");
            Directory.CreateDirectory(dataDir);
            Device.OpenLog(Path.Combine(dataDir, "device.log"));
            ResourceClass = FindResourceClass(appAssembly);
            var assemblyDir = string.IsNullOrEmpty(appAssembly?.Location) ? AppContext.BaseDirectory : Path.GetDirectoryName(appAssembly.Location);
            ResourceTable.Load(ResourceClass, Path.Combine(assemblyDir, "Resources"));
            Manifest.Load(appAssembly, Path.Combine(assemblyDir, "Properties", "AndroidManifest.xml"));
            EnsureUiThread();
        }

        /// <summary>
        /// A new device session starts from a switched-off device: what the last app left (activities, dialogs, popups,
        /// services, receivers, queued UI work) is ended and the device's settings are back to their defaults.
        /// </summary>
        static void ResetSession()
        {
            if (uiThread != null)
            {
                Run(() =>
                {
                    foreach (var d in ShowingDialogs) { d.Dismiss(); }
                    foreach (var a in Stack.AsEnumerable().Reverse()) Destroy(a, true);
                    foreach (var s in RunningServices) { try { s.OnDestroy(); } catch (Exception e) { ReportCrash(e); } }
                });
                ClearQueue();
            }
            lock (gate)
            {
                dialogs.Clear();
                popups.Clear();
                stack.Clear();
                services.Clear();
                receivers.Clear();
            }
            ApplicationInstance = null;
            Device.Reset();
            Android.Views.InputMethods.InputMethodManager.KeyboardShown = false;
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = Java.Lang.Thread.HostCrashHandler;
            Android.Accounts.AccountManager.Reset();
            ContentResolver.ResetSyncSettings();
            DownloadManager.Reset();
        }

        static Type FindResourceClass(Assembly asm)
        {
            if (asm == null) return null;
            var rootNamespace = asm.GetName().Name;
            var t = asm.GetType(rootNamespace + ".Resource");
            if (t != null) return t;
            Type[] types;
            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
            return types.Where(x => x.Name == "Resource" && !x.IsNested).OrderBy(x => x.Namespace?.Length ?? 0).FirstOrDefault();
        }

        /// <summary>Creates the app's [Application] class (or a plain Application) and runs its OnCreate on the UI thread.</summary>
        public static Application CreateApplication()
        {
            var type = Manifest.ApplicationType ?? typeof(Application);
            // The process takes the device's locale, as Mono.Android sets the current and UI culture from it.
            var culture = System.Globalization.CultureInfo.GetCultureInfo(Device.Locale);
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            return Run(() =>
            {
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture = culture;
                var app = (Application)CreateInstance(type);
                ApplicationInstance = app;
                app.OnCreate();
                return app;
            });
        }

        /// <summary>Starts the activity marked MainLauncher = true.</summary>
        public static Activity StartMainActivity()
        {
            var type = Manifest.MainLauncher ?? throw new InvalidOperationException("No activity is marked MainLauncher = true");
            Run(() => StartActivity(null, new Intent(ApplicationInstance, type).SetAction(Intent.ActionMain), -1));
            return CurrentActivity;
        }

        internal static object CreateInstance(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            if (ctor != null) return ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            throw new MissingMethodException(type.FullName + " has no constructor the host can call");
        }

        // ---------------------------------------------------------------- activities

        public static IReadOnlyList<Activity> Stack { get { lock (gate) return stack.ToList(); } }

        public static Activity CurrentActivity { get { lock (gate) return stack.Count == 0 ? null : stack[stack.Count - 1]; } }

        /// <summary>Raised when the screen may have changed (activity started/finished, dialog shown/dismissed).</summary>
        public static event Action ScreenChanged;

        internal static void OnScreenChanged() => ScreenChanged?.Invoke();

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            if (!IsUiThread) { Run(() => StartActivity(caller, intent, requestCode)); return; }
            var type = intent.Component?.Type;
            if (type == null)
            {
                // An implicit intent: camera, gallery, file picker, viewer … the device answers it.
                Device.HandleExternalIntent(caller, intent, requestCode);
                return;
            }
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in Stack.AsEnumerable().Reverse()) Destroy(a, true);
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Stack.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var a in Stack.AsEnumerable().Reverse())
                    {
                        if (a == existing) break;
                        Destroy(a, true);
                    }
                    existing.Intent = intent;
                    existing.PerformNewIntent(intent);
                    existing.PerformResume();
                    OnScreenChanged();
                    return;
                }
            }
            var below = CurrentActivity;
            below?.PerformPause();
            var activity = (Activity)CreateInstance(type);
            activity.Attach(intent, requestCode >= 0 ? caller : null, requestCode);
            lock (gate) stack.Add(activity);
            try
            {
                activity.PerformCreate(null);
                if (!activity.IsFinishing)
                {
                    activity.PerformStart();
                    activity.PerformResume();
                }
            }
            finally
            {
                // An activity that finished in OnCreate has already given the screen back to the one below.
                if (below != null && !activity.IsFinishing && Stack.Contains(below) && below.IsStarted) below.PerformStop();
                // A no-history activity leaves the stack as soon as another one covers it.
                if (below != null && !activity.IsFinishing && Stack.Contains(below) && IsNoHistory(below)) Destroy(below, true);
                OnScreenChanged();
            }
        }

        /// <summary>
        /// Finish() as Android does it: the activity is only marked finishing; it is paused, stopped and destroyed and
        /// its result delivered after the UI message now running, so code after Finish() in the same handler still
        /// works on a live activity.
        /// </summary>
        internal static void FinishActivity(Activity activity) => Post(() => CompleteFinish(activity));

        static void CompleteFinish(Activity activity)
        {
            bool wasTop;
            lock (gate)
            {
                if (!stack.Contains(activity)) return;
                wasTop = stack[stack.Count - 1] == activity;
            }
            Destroy(activity, false);
            if (wasTop)
            {
                var top = CurrentActivity;
                if (top != null)
                {
                    if (activity.ResultCaller == top)
                        top.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                    if (!top.IsStarted) { top.PerformRestart(); top.PerformStart(); }
                    if (!top.IsResumed) top.PerformResume();
                }
            }
            else if (activity.ResultCaller != null && Stack.Contains(activity.ResultCaller))
            {
                activity.ResultCaller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }
            OnScreenChanged();
        }

        static bool IsNoHistory(Activity activity) =>
            (activity.Intent != null && (activity.Intent.Flags & ActivityFlags.NoHistory) != 0) ||
            activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        static void Destroy(Activity activity, bool cleared)
        {
            lock (gate) stack.Remove(activity);
            lock (gate)
            {
                foreach (var d in dialogs.Where(d => d.OwnerActivity == activity).ToList()) dialogs.Remove(d);
            }
            if (activity.IsResumed) activity.PerformPause();
            if (activity.IsStarted) activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>The back key: the top dialog is cancelled, else the current activity's OnBackPressed.</summary>
        public static void Back()
        {
            Run(() =>
            {
                var p = ShowingPopups.LastOrDefault();
                if (p != null) { p.Dismiss(); return; }
                var d = ShowingDialogs.LastOrDefault();
                if (d != null) { if (d.Cancelable) d.Cancel(); return; }
                CurrentActivity?.OnBackPressed();
                OnScreenChanged();
            });
        }

        /// <summary>
        /// Host-facing: the view with this id name (a Resource.Id field name) on the screen: the top dialog first, then the
        /// current activity's content. Null if none is shown.
        /// </summary>
        public static Android.Views.View FindView(string idName)
        {
            var id = ResourceTable.FindId("id", idName);
            if (id == 0) return null;
            foreach (var root in ScreenRoots().Reverse())
            {
                var v = root.FindViewById(id);
                if (v != null) return v;
            }
            return null;
        }

        /// <summary>Host-facing: the view trees on the screen, bottom first: the current activity's content, then the showing dialogs' views.</summary>
        public static IEnumerable<Android.Views.View> ScreenRoots()
        {
            var list = new List<Android.Views.View>();
            var a = CurrentActivity;
            if (a?.ContentView != null) list.Add(a.ContentView);
            foreach (var d in ShowingDialogs)
                if (d.ContentView != null) list.Add(d.ContentView);
            return list;
        }

        // ---------------------------------------------------------------- dialogs

        public static IReadOnlyList<Dialog> ShowingDialogs { get { lock (gate) return dialogs.ToList(); } }

        internal static void ShowDialog(Dialog dialog)
        {
            lock (gate) { dialogs.Remove(dialog); dialogs.Add(dialog); }
            OnScreenChanged();
        }

        internal static void HideDialog(Dialog dialog)
        {
            lock (gate) dialogs.Remove(dialog);
            OnScreenChanged();
        }

        static readonly List<Android.Widget.PopupMenu> popups = new List<Android.Widget.PopupMenu>();

        /// <summary>Popup menus now shown (the last is on top).</summary>
        public static IReadOnlyList<Android.Widget.PopupMenu> ShowingPopups { get { lock (gate) return popups.ToList(); } }

        internal static void ShowPopup(Android.Widget.PopupMenu popup)
        {
            lock (gate) { popups.Remove(popup); popups.Add(popup); }
            OnScreenChanged();
        }

        internal static void HidePopup(Android.Widget.PopupMenu popup)
        {
            lock (gate) popups.Remove(popup);
            OnScreenChanged();
        }

        // ---------------------------------------------------------------- services and broadcasts

        internal static ComponentName StartService(Context context, Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null) return null;
            Run(() =>
            {
                Service s;
                lock (gate) services.TryGetValue(type, out s);
                if (s == null)
                {
                    s = (Service)CreateInstance(type);
                    lock (gate) services[type] = s;
                    s.OnCreate();
                }
                s.OnStartCommand(intent, 0, ++s.StartId);
            });
            return intent.Component;
        }

        internal static bool StopService(Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null) return false;
            Service s;
            lock (gate)
            {
                if (!services.TryGetValue(type, out s)) return false;
                services.Remove(type);
            }
            Run(() => s.OnDestroy());
            return true;
        }

        internal static void StopService(Service s)
        {
            lock (gate)
            {
                var key = services.FirstOrDefault(kv => kv.Value == s).Key;
                if (key == null) return;
                services.Remove(key);
            }
            Run(() => s.OnDestroy());
        }

        public static IReadOnlyList<Service> RunningServices { get { lock (gate) return services.Values.ToList(); } }

        internal static void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (gate) receivers.Add((receiver, filter));
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (gate) receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>Delivers a broadcast to the registered receivers on the UI thread.</summary>
        public static void SendBroadcast(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (gate) targets = receivers.Where(r => r.Filter == null || r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var r in targets) Post(() => r.OnReceive(context ?? ApplicationInstance, intent));
        }

        // ---------------------------------------------------------------- system services

        internal static object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.ConnectivityService: return new Android.Net.ConnectivityManager();
                case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case Context.LayoutInflaterService: return Android.Views.LayoutInflater.From(context);
                case Context.AccountService: return Android.Accounts.AccountManager.Get(context);
                default: return null;
            }
        }
    }
}
