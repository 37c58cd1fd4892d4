// Stand-in for Android.Net.Uri and ConnectivityManager/NetworkInfo of Mono.Android, answering from the device's settings.
using System;
using Android.App;
using Android.OS;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;
        protected Uri(string text) { this.text = text ?? string.Empty; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static readonly Uri Empty = new Uri(string.Empty);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));

        System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;

        public string Scheme { get { var i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
        public string Path
        {
            get
            {
                if (text.StartsWith("file://")) return System.Uri.UnescapeDataString(text.Substring(7));
                return Parsed?.AbsolutePath ?? text;
            }
        }
        public string Host => Parsed?.Host;
        public string Authority => Parsed?.Authority;
        /// <summary>
        /// Android's getQuery decodes escapes and reads relative URIs; here the query stays escaped
        /// and a relative URI gives null.
        /// </summary>
        public string Query => Parsed?.Query.TrimStart('?');
        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Ethernet = 9,
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
        /// <summary>
        /// Always Wifi here, whatever the connection.
        /// </summary>
        public ConnectivityType Type => ConnectivityType.Wifi;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
    }
}
