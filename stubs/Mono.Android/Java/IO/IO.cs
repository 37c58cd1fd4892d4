// Stand-in for Java.IO of Mono.Android (File, serializable marker, IO exceptions), written from the app's callers.
using System;

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject { }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public File(string dir, string name) { path = System.IO.Path.Combine(dir, name); }
        public File(File dir, string name) { path = System.IO.Path.Combine(dir.path, name); }
        public string Path => path;
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public string Name => System.IO.Path.GetFileName(path);
        /// <summary>
        /// A bare name gets the working directory here; Java returns null.
        /// </summary>
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        public long Length() => System.IO.File.Exists(path) ? new System.IO.FileInfo(path).Length : 0;
        public bool Delete()
        {
            if (System.IO.File.Exists(path)) { System.IO.File.Delete(path); return true; }
            // A non-empty directory throws here; Java's delete returns false.
            if (System.IO.Directory.Exists(path)) { System.IO.Directory.Delete(path); return true; }
            return false;
        }
        public override string ToString() => path;
    }
}
