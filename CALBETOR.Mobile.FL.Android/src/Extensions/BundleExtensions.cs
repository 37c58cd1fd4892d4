using Android.OS;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    /// <summary>
    /// Puts a value into a bundle and returns the same bundle, so arguments can be built in one
    /// expression.
    /// </summary>
    public static class BundleExtensions
    {
        public static Bundle WithValue(this Bundle bundle, string key, string value)
        {
            bundle.PutString(key, value);
            return bundle;
        }

        public static Bundle WithValue(this Bundle bundle, string key, bool value)
        {
            bundle.PutBoolean(key, value);
            return bundle;
        }

        public static Bundle WithValue(this Bundle bundle, string key, int value)
        {
            bundle.PutInt(key, value);
            return bundle;
        }
    }
}
