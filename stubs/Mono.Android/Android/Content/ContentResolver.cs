// Stand-in for Android.Content.ContentResolver of Mono.Android: content and file Uris are read from the device's file system.
using System.IO;
using Android.Database;

namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        public static readonly ContentResolver Instance = new ContentResolver();

        static string PathOf(Android.Net.Uri uri)
        {
            if (uri == null) throw new Java.IO.IOException("no uri");
            var p = uri.Path;
            if (!File.Exists(p)) throw new Java.IO.FileNotFoundException(uri.ToString());
            return p;
        }

        /// <summary>
        /// Reads the Uri's path straight from the host's file system for any scheme, where Android
        /// hands a content Uri to its provider.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(PathOf(uri));

        /// <summary>
        /// The type is guessed from the path's extension, with application/octet-stream for all
        /// others, where Android asks the provider and can give null.
        /// </summary>
        public string GetType(Android.Net.Uri uri)
        {
            switch (Path.GetExtension(uri?.Path ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls": return "application/vnd.ms-excel";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                default: return "application/octet-stream";
            }
        }

        /// <summary>
        /// Projection, selection, arguments and sort order are all ignored.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            File.Exists(uri?.Path) ? new FileCursor(uri.Path) : null;

        public ICursor Query(Android.Net.Uri uri, string[] projection, Android.OS.Bundle queryArgs, Android.OS.CancellationSignal cancellationSignal) =>
            Query(uri, projection, (string)null, null, null);

        /// <summary>A new media entry (MediaStore): a new file in the device's shared storage for the matching kind; its Uri is returned.</summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            // No file or row is written here, only a file Uri with a .jpg name, where Android
            // inserts a row and returns a content Uri.
            var folder = url != null && url.ToString().Contains("/images/") ? Android.OS.Environment.DirectoryPictures : "Media";
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(folder).Path;
            var name = (values?.GetAsString("title") is string t && t.Length > 0 ? string.Concat(t.Split(Path.GetInvalidFileNameChars())) + "_" : "IMG_") + System.Guid.NewGuid().ToString("N").Substring(0, 8) + ".jpg";
            return Android.Net.Uri.FromFile(new Java.IO.File(Path.Combine(dir, name)));
        }

        /// <summary>One row describing a file (display name, size, data path).</summary>
        sealed class FileCursor : Java.Lang.Object, ICursor
        {
            static readonly string[] columns = { "_display_name", "_size", "_data", "mime_type" };
            readonly string path;
            int position = -1;
            public FileCursor(string path) { this.path = path; }
            public int Count => 1;
            public bool MoveToFirst() { position = 0; return true; }
            public bool MoveToNext() { position++; return position == 0; }
            public int GetColumnIndex(string columnName) => System.Array.IndexOf(columns, columnName);
            public int GetColumnIndexOrThrow(string columnName) { var i = GetColumnIndex(columnName); if (i < 0) throw new Java.Lang.IllegalArgumentException(columnName); return i; }
            public string GetString(int columnIndex)
            {
                switch (columnIndex)
                {
                    case 0: return Path.GetFileName(path);
                    case 1: return new FileInfo(path).Length.ToString();
                    case 2: return path;
                    case 3: return Instance.GetType(Android.Net.Uri.FromFile(new Java.IO.File(path)));
                    default: return null;
                }
            }
            public long GetLong(int columnIndex) => columnIndex == 1 ? new FileInfo(path).Length : 0;
            public int GetInt(int columnIndex) => (int)GetLong(columnIndex);
            public void Close() { }
        }
    }
}

namespace Java.IO
{
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}
