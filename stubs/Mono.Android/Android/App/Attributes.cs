// Stand-in for the manifest attributes of Mono.Android ([Activity], [Application], [Service], [IntentFilter], [MetaData] …), written from the app's callers.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public string ParentActivity { get; set; }
        public Type ParentActivityType { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public bool AlwaysRetainTaskState { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool FinishOnTaskLaunch { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool ResizeableActivity { get; set; }
        public string TaskAffinity { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public bool LargeHeap { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public string NetworkSecurityConfig { get; set; }
        public bool SupportsRtl { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public string Permission { get; set; }
        public string Process { get; set; }
        public bool IsolatedProcess { get; set; }
        public Android.Content.PM.ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute() { }
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public int MaxSdkVersion { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesFeatureAttribute : Attribute
    {
        public UsesFeatureAttribute() { }
        public UsesFeatureAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public bool Required { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool GrantUriPermissions { get; set; }
        public bool Syncable { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ForegroundService
    {
        TypeNone = 0,
        TypeDataSync = 1,
        TypeLocation = 8,
    }
}
