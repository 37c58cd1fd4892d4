// Host-facing part of the Android stand-in (no Android API): what the manifest says, from the app's
// [Application]/[Activity] attributes and Properties/AndroidManifest.xml.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    public sealed class ManifestInfo
    {
        public string PackageName { get; private set; }
        public string VersionName { get; private set; }
        public int VersionCode { get; private set; } = 1;
        public Type ApplicationType { get; private set; }
        public Type MainLauncher { get; private set; }

        /// <summary>The application's label: [Application(Label)], else the manifest's application android:label.</summary>
        public string Label { get; private set; }

        /// <summary>An activity's label, its title until the app sets one: [Activity(Label)] (a "@string/x" looked up), else the application's.</summary>
        public string LabelOf(Type activityType)
        {
            var label = activityType?.GetCustomAttribute<ActivityAttribute>()?.Label ?? Label;
            return Android.Content.Res.ResourceTable.ResolveText(label);
        }

        internal void Load(Assembly asm, string manifestPath)
        {
            Label = null;
            if (File.Exists(manifestPath))
            {
                var doc = XDocument.Load(manifestPath);
                var android = Android.Content.Res.ResourceTable.AndroidNs;
                PackageName = (string)doc.Root.Attribute("package");
                VersionName = (string)doc.Root.Attribute(android + "versionName");
                if (int.TryParse((string)doc.Root.Attribute(android + "versionCode"), out var vc)) VersionCode = vc;
                Label = (string)doc.Root.Element("application")?.Attribute(android + "label");
            }
            if (asm == null) return;
            Type[] types;
            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
            ApplicationType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ApplicationAttribute>() != null)
                              ?? types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            Label = ApplicationType?.GetCustomAttribute<ApplicationAttribute>()?.Label ?? Label;
            MainLauncher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (VersionName == null)
            {
                var label = ApplicationType?.GetCustomAttribute<ApplicationAttribute>();
            }
        }
    }
}
