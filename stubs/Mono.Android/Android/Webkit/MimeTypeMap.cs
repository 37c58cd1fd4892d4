// Stand-in for Android.Webkit.MimeTypeMap of Mono.Android: file extensions ↔ MIME types.
using System.Collections.Generic;
using System.Linq;

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only these extensions are known, so any other gives null, whereas Android's table covers
        /// far more types.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["bmp"] = "image/bmp",
            ["webp"] = "image/webp", ["pdf"] = "application/pdf", ["txt"] = "text/plain", ["html"] = "text/html", ["htm"] = "text/html",
            ["csv"] = "text/csv", ["xml"] = "text/xml", ["json"] = "application/json", ["zip"] = "application/zip",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["mp4"] = "video/mp4", ["mp3"] = "audio/mpeg",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>The extension of a URL or file name (without the dot), or "" when it has none.</summary>
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;
            var s = url;
            var cut = s.IndexOfAny(new[] { '#', '?' });
            if (cut >= 0) s = s.Substring(0, cut);
            s = s.Substring(s.LastIndexOf('/') + 1);
            var dot = s.LastIndexOf('.');
            return dot >= 0 ? s.Substring(dot + 1) : string.Empty;
        }

        public string GetMimeTypeFromExtension(string extension) =>
            extension != null && types.TryGetValue(extension.ToLowerInvariant(), out var t) ? t : null;

        public string GetExtensionFromMimeType(string mimeType) =>
            types.Where(kv => kv.Value == mimeType).Select(kv => kv.Key).FirstOrDefault();
    }
}
