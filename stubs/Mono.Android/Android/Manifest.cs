// Stand-in for Android.Manifest of Mono.Android (permission names), written from the app's callers.
namespace Android
{
    public sealed class Manifest : Java.Lang.Object
    {
        public sealed class Permission : Java.Lang.Object
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
