// Stand-in for the App Center SDK (Microsoft.AppCenter.AppCenter and the Analytics and Crashes
// services), written from the app's callers. Starting writes to the device log; nothing is sent.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private const string LogTag = "AppCenter";

        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Android.Util.Log.Info(LogTag, "App Center started with services: " + string.Join(", ", (services ?? Type.EmptyTypes).Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
