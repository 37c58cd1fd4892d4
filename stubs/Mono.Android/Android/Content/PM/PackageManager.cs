// Stand-in for Android.Content.PM of Mono.Android (package manager, permissions, package info), written from the app's callers.
using System;
using System.Reflection;
using Android.App;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
        Permissions = 4096,
        MatchDefaultOnly = 65536,
    }

    /// <summary>An activity (of the app or of the device) that handles an intent.</summary>
    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public static readonly PackageManager Instance = new PackageManager();

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, (int)flags);

        public virtual PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Only the app's own package is known; any other name throws, even one Android would
            // find installed.
            if (packageName != AndroidHost.PackageName) throw new NameNotFoundException(packageName);
            var asm = AndroidHost.AppAssembly;
            var version = asm?.GetName().Version ?? new Version(1, 0);
            var info = asm?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = AndroidHost.Manifest.VersionName ?? (info != null ? info.Split('+')[0] : version.ToString(3)),
                VersionCode = AndroidHost.Manifest.VersionCode,
                LongVersionCode = AndroidHost.Manifest.VersionCode,
            };
        }

        /// <summary>The activities that handle the intent: the app's own (by component) or the device's (camera, pickers, viewers).</summary>
        public virtual System.Collections.Generic.IList<ResolveInfo> QueryIntentActivities(Android.Content.Intent intent, PackageInfoFlags flags)
        {
            // Flags are ignored, and a component is listed without checking that such an activity
            // exists, where Android returns nothing for an unknown one.
            var list = new System.Collections.Generic.List<ResolveInfo>();
            if (intent.Component != null)
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = intent.Component.ClassName, PackageName = intent.Component.PackageName } });
            else if (AndroidHost.Device.HandlesAction(intent.Action))
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = "device:" + intent.Action, PackageName = "device" } });
            return list;
        }

        public const string FeatureCamera = "android.hardware.camera";
    }
}
