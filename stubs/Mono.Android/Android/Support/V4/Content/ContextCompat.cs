// Stand-in for Android.Support.V4.Content.ContextCompat of the support library binding, written from
// the app's callers: colours from the app's resources and permission checks against the device.
using Android.Content;
using Android.Content.PM;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id)
        {
            return context.Resources.GetColor(id).ToArgb();
        }

        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }
    }
}
