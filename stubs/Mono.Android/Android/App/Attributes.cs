// Stand-in for the manifest attributes of Mono.Android ([Activity], [Application], [Service], [IntentFilter], [MetaData] …), written from the app's callers.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Only some of the properties of Mono.Android's ActivityAttribute are here
    /// (ConfigurationChanges, Permission and Process, for ones it lacks), so app code that sets any
    /// of them does not compile against this stub.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public bool HardwareAccelerated { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    /// <summary>
    /// Like the activity attribute, this lacks properties the Mono.Android class has, such as
    /// AllowBackup and Debuggable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool HardwareAccelerated { get; set; }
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
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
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
    }
}

namespace Android.Content.PM
{
}
