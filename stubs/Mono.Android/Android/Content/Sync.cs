// Stand-in for the Android sync framework of Mono.Android (AbstractThreadedSyncAdapter, SyncRequest, SyncResult, SyncStats,
// ContentProviderClient, ContentResolver's sync settings): the device keeps the settings and requests; it runs no sync by itself.
using System;
using System.Collections.Generic;
using Android.Accounts;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract class AbstractThreadedSyncAdapter : Java.Lang.Object
    {
        protected AbstractThreadedSyncAdapter(Context context, bool autoInitialize) { Context = context; }
        protected AbstractThreadedSyncAdapter(Context context, bool autoInitialize, bool allowParallelSyncs) { Context = context; }
        protected AbstractThreadedSyncAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        /// <summary>
        /// This binder is a plain Binder that never calls OnPerformSync, unlike Android, whose
        /// adapter binder starts the sync thread.
        /// </summary>
        public IBinder SyncAdapterBinder { get; } = new Binder();

        public abstract void OnPerformSync(Account account, Bundle extras, string authority, ContentProviderClient provider, SyncResult syncResult);
        public virtual void OnSyncCanceled() { }
        public virtual void OnSyncCanceled(Java.Lang.Thread thread) { }
    }

    public class ContentProviderClient : Java.Lang.Object { }

    public class SyncResult : Java.Lang.Object
    {
        public bool DatabaseError;
        public bool TooManyRetries;
        public SyncStats Stats = new SyncStats();
        /// <summary>
        /// Only three conditions count here, unlike Android, which also counts parse, conflict and
        /// auth exceptions, too many deletions and the other error flags.
        /// </summary>
        public bool HasError => DatabaseError || TooManyRetries || Stats.NumIoExceptions > 0;
    }

    public class SyncStats : Java.Lang.Object
    {
        public long NumIoExceptions;
    }

    public class SyncRequest : Java.Lang.Object
    {
        SyncRequest() { }
        public Account Account { get; private set; }
        public string Authority { get; private set; }
        public Bundle Extras { get; private set; }
        public bool IsPeriodic { get; private set; }
        public long PeriodSeconds { get; private set; }
        public long FlexSeconds { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly SyncRequest request = new SyncRequest();
            public Builder SyncPeriodic(long pollFrequency, long beforeSeconds) { request.IsPeriodic = true; request.PeriodSeconds = pollFrequency; request.FlexSeconds = beforeSeconds; return this; }
            public Builder SetSyncAdapter(Account account, string authority) { request.Account = account; request.Authority = authority; return this; }
            public Builder SetExtras(Bundle extras) { request.Extras = extras; return this; }
            public SyncRequest Build()
            {
                if (request.Account == null || request.Authority == null) throw new Java.Lang.IllegalArgumentException("Must specify an adapter with setSyncAdapter(Account, String");
                return request;
            }
        }
    }

    public partial class ContentResolver
    {
        static readonly object syncGate = new object();
        static readonly Dictionary<(Account, string), int> syncable = new Dictionary<(Account, string), int>();
        static readonly Dictionary<(Account, string), bool> automatic = new Dictionary<(Account, string), bool>();
        static readonly List<SyncRequest> requests = new List<SyncRequest>();

        internal static void ResetSyncSettings()
        {
            lock (syncGate) { syncable.Clear(); automatic.Clear(); requests.Clear(); }
        }

        public static void SetIsSyncable(Account account, string authority, int syncable) { lock (syncGate) ContentResolver.syncable[(account, authority)] = syncable; }
        public static void SetSyncAutomatically(Account account, string authority, bool sync) { lock (syncGate) automatic[(account, authority)] = sync; }

        /// <summary>Host-facing: the sync requests the app has scheduled and not cancelled.</summary>
        public static IReadOnlyList<SyncRequest> ScheduledSyncs { get { lock (syncGate) return requests.ToArray(); } }

        public static void RequestSync(SyncRequest request) { lock (syncGate) { requests.Remove(request); requests.Add(request); } }
        public static void CancelSync(SyncRequest request) { lock (syncGate) requests.Remove(request); }
        public static void CancelSync(Account account, string authority) { lock (syncGate) requests.RemoveAll(r => Equals(r.Account, account) && r.Authority == authority); }
    }
}
