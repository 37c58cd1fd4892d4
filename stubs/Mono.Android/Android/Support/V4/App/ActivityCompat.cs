// Stand-in for Android.Support.V4.App.ActivityCompat of the support library binding, written from
// the app's callers: permission requests go to the activity, which the device answers.
using Android.App;
using Android.Support.V4.Content;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class ActivityCompat : ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return activity.ShouldShowRequestPermissionRationale(permission);
        }
    }
}
