// Stand-in for Android.Preferences.PreferenceManager of Mono.Android: the default preferences are the package's preferences file.
using Android.Content;

namespace Android.Preferences
{
    public class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferences.Get(Android.App.AndroidHost.PackageName + "_preferences");
    }
}
