// Stand-in for Android.App.DownloadManager of Mono.Android: completed downloads are registered by id and their files served by Uri.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public class DownloadManager : Java.Lang.Object
    {
        static readonly Dictionary<long, (string Path, string MimeType, string Title)> downloads = new Dictionary<long, (string, string, string)>();
        static long nextId = 1;

        public static DownloadManager FromContext(Context context) => new DownloadManager();
        internal static void Reset() { lock (downloads) downloads.Clear(); }

        public long AddCompletedDownload(string title, string description, bool isMediaScannerScannable, string mimeType, string path, long length, bool showNotification)
        {
            lock (downloads)
            {
                var id = nextId++;
                downloads[id] = (path, mimeType, title);
                return id;
            }
        }

        /// <summary>
        /// Gives a file Uri of the stored path, where Android gives a content Uri from its download
        /// provider.
        /// </summary>
        public Android.Net.Uri GetUriForDownloadedFile(long id)
        {
            lock (downloads) return downloads.TryGetValue(id, out var d) ? Android.Net.Uri.FromFile(new Java.IO.File(d.Path)) : null;
        }

        public int Remove(params long[] ids)
        {
            var n = 0;
            lock (downloads) foreach (var id in ids) if (downloads.Remove(id)) n++;
            return n;
        }
    }
}
