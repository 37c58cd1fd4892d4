// Stand-in for Android.Runtime of Mono.Android (JNI handle types, attributes, resource id manager), written from the app's callers.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
        DoNotRegister = 16,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>Runs the app's Resource.UpdateIdValues once, which copies the app's ids into its libraries' Resource classes.</summary>
    public static class ResourceIdManager
    {
        static int done;

        public static void UpdateIdValues()
        {
            if (System.Threading.Interlocked.Exchange(ref done, 1) != 0) return;
            var resource = Android.App.AndroidHost.ResourceClass ?? FindAppResourceClass();
            var update = resource?.GetMethod("UpdateIdValues", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, Type.EmptyTypes, null);
            update?.Invoke(null, null);
        }

        static Type FindAppResourceClass()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm == typeof(ResourceIdManager).Assembly) continue;
                // The class is found by the assembly's name plus ".Resource" (or taken from the
                // host); Mono.Android instead uses the type named by an application
                // ResourceDesignerAttribute on the assembly.
                var t = asm.GetType(asm.GetName().Name + ".Resource", false);
                if (t != null && t.GetMethod("UpdateIdValues", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, Type.EmptyTypes, null) != null) return t;
            }
            return null;
        }
    }
}
