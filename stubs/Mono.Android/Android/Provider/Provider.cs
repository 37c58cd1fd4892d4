// Stand-in for Android.Provider of Mono.Android (MediaStore, Settings), written from the app's callers.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver cr, Android.Net.Uri url)
                {
                    using (var s = cr.OpenInputStream(url)) return Android.Graphics.BitmapFactory.DecodeStream(s);
                }
            }
            public static class ImageColumns
            {
                public const string Data = "_data";
                public const string Title = "title";
                public const string Description = "description";
            }
        }

        public static class MediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
            public const string MimeType = "mime_type";
        }
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }

    public sealed class Settings : Java.Lang.Object
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public sealed class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";
            public const string LocationMode = "location_mode";

            public class SettingNotFoundException : Java.Lang.Exception
            {
                public SettingNotFoundException(string name) : base(name) { }
            }

            /// <summary>The device's settings: location_mode follows the device's location (none = off).</summary>
            public static int GetInt(Android.Content.ContentResolver cr, string name)
            {
                // Only location_mode is read, from the host device, and the resolver goes unused;
                // any other name throws here, where Android looks the setting up in the settings
                // provider.
                if (name == LocationMode) return (int)Android.App.AndroidHost.Device.LocationMode;
                throw new SettingNotFoundException(name);
            }

            public static int GetInt(Android.Content.ContentResolver cr, string name, int def) =>
                name == LocationMode ? (int)Android.App.AndroidHost.Device.LocationMode : def;
            /// <summary>
            /// Any name but android_id gives null in this stub, where Android returns whatever
            /// string the setting holds.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Android.App.AndroidHost.Device.AndroidId : null;
        }
    }
}
