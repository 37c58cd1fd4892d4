// Stand-in for Java.Lang.Thread / JavaSystem of Mono.Android, written from the app's callers.
using System;

namespace Java.Lang
{
    public class Thread : Object
    {
        readonly System.Threading.Thread thread;
        public Thread() { thread = System.Threading.Thread.CurrentThread; }
        /// <summary>
        /// Background threads here never keep the process alive; Java threads are non-daemon by
        /// default.
        /// </summary>
        public Thread(Action action) { thread = new System.Threading.Thread(() => action()) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this(runnable.Run) { }
        /// <summary>
        /// A new wrapper on each call; Java's currentThread returns the same object.
        /// </summary>
        public static Thread CurrentThread() => new Thread();
        public virtual void Start() => thread.Start();
        public virtual void Interrupt() => thread.Interrupt();
        public void Join() => thread.Join();
        public string Name { get => thread.Name; set => thread.Name = value; }
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);

        /// <summary>The handler for exceptions nothing caught; the host's own one reports the crash (AndroidHost.UnhandledException).</summary>
        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; } = HostCrashHandler;

        internal static readonly IUncaughtExceptionHandler HostCrashHandler = new HostHandler();

        public interface IUncaughtExceptionHandler : Android.Runtime.IJavaObject
        {
            void UncaughtException(Thread t, Throwable e);
        }

        sealed class HostHandler : Object, IUncaughtExceptionHandler
        {
            public void UncaughtException(Thread t, Throwable e) => Android.App.AndroidHost.ReportCrash(e.InnerException ?? e);
        }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        /// <summary>
        /// Every key but line.separator gives null; Java also answers keys such as java.version.
        /// </summary>
        public static string GetProperty(string key) => key == "line.separator" ? "\n" : null;
        /// <summary>Ends the app: the host is told (AndroidHost.ExitRequested); with nobody listening the process ends.</summary>
        public static void Exit(int status) => Android.App.AndroidHost.RequestExit(status);
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }
}
