// Stand-in for Android.Text.Format.DateFormat and Android.Text.Util.Linkify of Mono.Android.
using System.Text.RegularExpressions;
using Android.Content;
using Android.Widget;

namespace Android.Text.Format
{
    public class DateFormat : Java.Lang.Object
    {
        /// <summary>The device's clock setting (24-hour or not).</summary>
        public static bool Is24HourFormat(Context context) => Android.App.AndroidHost.Device.Use24HourFormat;
    }
}

namespace Android.Text.Util
{
    [System.Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

    public class Linkify : Java.Lang.Object
    {
        static readonly Regex url = new Regex(@"\b(https?://|www\.)[^\s]+", RegexOptions.IgnoreCase);
        static readonly Regex email = new Regex(@"\b[\w.+-]+@[\w-]+\.[\w.-]+\b");

        /// <summary>Finds the links in the text; the view remembers them (Links) and reports whether there were any.</summary>
        public static bool AddLinks(TextView text, MatchOptions mask)
        {
            var found = new System.Collections.Generic.List<string>();
            var s = text.Text ?? string.Empty;
            if ((mask & MatchOptions.WebUrls) != 0) foreach (Match m in url.Matches(s)) found.Add(m.Value);
            if ((mask & MatchOptions.EmailAddresses) != 0) foreach (Match m in email.Matches(s)) found.Add("mailto:" + m.Value);
            text.Links = found;
            return found.Count > 0;
        }
    }
}
