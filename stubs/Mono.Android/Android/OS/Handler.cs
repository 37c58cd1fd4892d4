// Stand-in for Android.OS.Handler / Looper / Build / IBinder / Environment / Process of Mono.Android: handlers post to the host's UI thread.
using System;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        Looper() { }
        public static Looper MainLooper { get; } = new Looper();
        public Java.Lang.Thread Thread => null;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> callback;
        public Handler() { }
        /// <summary>
        /// The looper argument is ignored.
        /// </summary>
        public Handler(Looper looper) { }
        public Handler(Action<Message> handler) { callback = handler; }
        /// <summary>
        /// The callback's return value is ignored and it runs only through the base HandleMessage,
        /// so a subclass override replaces it; Android calls the callback first and HandleMessage
        /// only when it returns false.
        /// </summary>
        public Handler(Looper looper, ICallback callback) { this.callback = m => callback.HandleMessage(m); }
        public Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public interface ICallback : IJavaObject
        {
            bool HandleMessage(Message msg);
        }

        public Looper Looper => Looper.MainLooper;

        public bool Post(Action action) { AndroidHost.Post(action, 0, action); return true; }
        public bool Post(Java.Lang.IRunnable r) { AndroidHost.Post(r.Run, 0, r); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.Post(action, delayMillis, action); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { AndroidHost.Post(r.Run, delayMillis, r); return true; }
        public void RemoveCallbacks(Action action) => AndroidHost.RemoveCallbacks(action);
        public void RemoveCallbacks(Java.Lang.IRunnable r) => AndroidHost.RemoveCallbacks(r);

        public virtual void HandleMessage(Message msg) => callback?.Invoke(msg);
        public bool SendMessage(Message msg) { AndroidHost.Post(() => HandleMessage(msg), 0, this); return true; }
        public Message ObtainMessage(int what) => new Message { What = what, Target = this };
        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { What = what, Obj = obj, Target = this };
    }

    public sealed class Message : Java.Lang.Object
    {
        public int What;
        public Java.Lang.Object Obj;
        public Handler Target;
        public Bundle Data { get; set; }
        /// <summary>
        /// A null Target does nothing here, where Android throws.
        /// </summary>
        public void SendToTarget() => Target?.SendMessage(this);
        public static Message Obtain() => new Message();
    }

    public interface IBinder : IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    public enum BuildVersionCodes
    {
        Base = 1, Lollipop = 21, M = 23, N = 24, O = 26, P = 28,
    }

    /// <summary>The device's Android version.</summary>
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed here: every caller sees API level 28 and release "9".
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
        }
    }

    public class Environment : Java.Lang.Object
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDcim = "DCIM";
        /// <summary>The device's shared storage (in its data folder), with the standard folders a device has.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                // Unlike Android, each read creates these four folders;
                // GetExternalStoragePublicDirectory creates nothing.
                var root = AndroidHost.DataFile("sdcard");
                foreach (var d in new[] { DirectoryDownloads, DirectoryPictures, DirectoryDocuments, DirectoryDcim })
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root.Path, d));
                return root;
            }
        }
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => AndroidHost.DataFile(System.IO.Path.Combine("sdcard", type ?? ""));
    }

    public class Process : Java.Lang.Object
    {
        /// <summary>The id of the device's app process (this process).</summary>
        public static int MyPid() => System.Environment.ProcessId;
        public static void KillProcess(int pid) { if (pid == MyPid()) AndroidHost.RequestExit(0); }
    }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() { IsCanceled = true; }
    }
}
