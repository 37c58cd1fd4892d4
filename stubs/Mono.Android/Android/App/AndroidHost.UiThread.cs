// Host-facing part of the Android stand-in (no Android API): the one UI thread with its message queue and SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Android.App
{
    public static partial class AndroidHost
    {
        sealed class Message
        {
            public long Due;
            public long Seq;
            public Action Action;
            public object Token;
        }

        static readonly object queueGate = new object();
        static readonly List<Message> queue = new List<Message>();
        static long seq;
        static int running;
        static readonly List<Task> tracked = new List<Task>();
        static readonly List<Action> layouts = new List<Action>();
        static Thread uiThread;
        static UiSynchronizationContext uiContext;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Errors thrown by UI work that nothing caught (the app would crash on a device); the device prints them.</summary>
        public static event Action<Exception> UnhandledException;

        public static SynchronizationContext UiContext { get { EnsureUiThread(); return uiContext; } }

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static long UptimeMillis => clock.ElapsedMilliseconds;

        static void EnsureUiThread()
        {
            if (uiThread != null) return;
            lock (queueGate)
            {
                if (uiThread != null) return;
                uiContext = new UiSynchronizationContext();
                var t = new Thread(Loop) { IsBackground = true, Name = "main" };
                uiThread = t;
                t.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(uiContext);
            while (true)
            {
                Message next = null;
                lock (queueGate)
                {
                    while (next == null)
                    {
                        var now = clock.ElapsedMilliseconds;
                        var first = queue.OrderBy(m => m.Due).ThenBy(m => m.Seq).FirstOrDefault();
                        if (first != null && first.Due <= now)
                        {
                            queue.Remove(first);
                            next = first;
                            running++;
                        }
                        else if (layouts.Count > 0 && uiContext.Outstanding == 0 && tracked.Count == 0)
                        {
                            // The frame that follows the work: the layout pass runs what asked for it.
                            var pass = layouts.ToArray();
                            layouts.Clear();
                            next = new Message { Action = () => { foreach (var a in pass) a(); } };
                            running++;
                        }
                        else
                        {
                            Monitor.PulseAll(queueGate);
                            Monitor.Wait(queueGate, first == null ? Timeout.Infinite : (int)Math.Min(int.MaxValue, first.Due - now));
                        }
                    }
                }
                try { next.Action(); }
                catch (Exception e) { ReportUnhandled(e); }
                finally
                {
                    lock (queueGate) { running--; Monitor.PulseAll(queueGate); }
                }
            }
        }

        /// <summary>An exception nothing caught goes to the default uncaught-exception handler (the app may have set its own).</summary>
        internal static void ReportUnhandled(Exception e)
        {
            var handler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
            if (handler == null) { ReportCrash(e); return; }
            try { handler.UncaughtException(new Java.Lang.Thread(), Java.Lang.Throwable.FromException(e)); }
            catch (Exception inner) { ReportCrash(inner); }
        }

        /// <summary>The host's own crash report: logged, then raised as UnhandledException.</summary>
        public static void ReportCrash(Exception e)
        {
            Android.Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: main\n" + e);
            UnhandledException?.Invoke(e);
        }

        /// <summary>Raised when the app asks to end its process (JavaSystem.Exit, Process.KillProcess).</summary>
        public static event Action<int> ExitRequested;

        internal static void RequestExit(int status)
        {
            var h = ExitRequested;
            if (h != null) h(status); else System.Environment.Exit(status);
        }

        /// <summary>Queues an action on the UI thread, after delayMillis.</summary>
        public static void Post(Action action, long delayMillis = 0, object token = null)
        {
            EnsureUiThread();
            lock (queueGate)
            {
                queue.Add(new Message { Due = clock.ElapsedMilliseconds + Math.Max(0, delayMillis), Seq = seq++, Action = action, Token = token });
                Monitor.PulseAll(queueGate);
            }
        }

        /// <summary>Runs an action at the next layout pass: once the UI thread and the app's pending work are idle.</summary>
        public static void PostLayout(Action action)
        {
            EnsureUiThread();
            lock (queueGate)
            {
                layouts.Add(action);
                Monitor.PulseAll(queueGate);
            }
        }

        /// <summary>Drops every queued action (a new session starts with an empty queue).</summary>
        static void ClearQueue()
        {
            lock (queueGate)
            {
                queue.Clear();
                tracked.Clear();
                layouts.Clear();
                Monitor.PulseAll(queueGate);
            }
            // Async work the last session left running counts against its own context, not the new one's.
            var fresh = new UiSynchronizationContext();
            Run(() => SynchronizationContext.SetSynchronizationContext(fresh));
            uiContext = fresh;
        }

        /// <summary>Removes queued actions posted with this token (or this action).</summary>
        public static void RemoveCallbacks(object token)
        {
            lock (queueGate)
            {
                queue.RemoveAll(m => m.Token != null && Equals(m.Token, token));
                Monitor.PulseAll(queueGate);
            }
        }

        /// <summary>Runs an action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public static void Run(Action action)
        {
            EnsureUiThread();
            if (IsUiThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>Keeps a task counted as pending work until it ends (WaitIdle waits for it).</summary>
        public static void Track(Task task)
        {
            if (task == null || task.IsCompleted) return;
            lock (queueGate) tracked.Add(task);
            task.ContinueWith(_ => { lock (queueGate) { tracked.Remove(task); Monitor.PulseAll(queueGate); } }, TaskScheduler.Default);
        }

        /// <summary>
        /// Waits until the UI queue holds no work due within the horizon, nothing runs on it, no async void
        /// started on it or tracked task is pending, and no layout pass is due. Returns false if that did not
        /// happen within the timeout.
        /// </summary>
        public static bool WaitIdle(int timeoutMillis = 30000, int delayedHorizonMillis = 5000)
        {
            EnsureUiThread();
            if (IsUiThread) throw new InvalidOperationException("WaitIdle on the UI thread");
            var deadline = clock.ElapsedMilliseconds + timeoutMillis;
            lock (queueGate)
            {
                int quietRounds = 0;
                while (true)
                {
                    var now = clock.ElapsedMilliseconds;
                    var busy = running > 0 || uiContext.Outstanding > 0 || tracked.Count > 0 || layouts.Count > 0 ||
                               queue.Any(m => m.Due <= now + delayedHorizonMillis);
                    if (!busy)
                    {
                        // Let thread-pool continuations that are about to post settle.
                        if (++quietRounds >= 3) return true;
                        Monitor.Wait(queueGate, 20);
                        continue;
                    }
                    quietRounds = 0;
                    if (now >= deadline) return false;
                    Monitor.Wait(queueGate, (int)Math.Min(50, deadline - now));
                }
            }
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            int outstanding;

            /// <summary>Async void methods started on the UI thread that have not ended.</summary>
            public int Outstanding { get { lock (queueGate) return outstanding; } }

            public override void Post(SendOrPostCallback d, object state) => AndroidHost.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted()
            {
                lock (queueGate) outstanding++;
            }

            public override void OperationCompleted()
            {
                lock (queueGate) { outstanding--; Monitor.PulseAll(queueGate); }
            }
        }
    }
}
