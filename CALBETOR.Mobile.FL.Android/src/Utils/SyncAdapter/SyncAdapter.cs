using System;

using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;

using Java.Lang;

using CALBETOR.Mobile.FL.Android.IoC;
using CALBETOR.Mobile.FL.Android.Services.Sync;

namespace CALBETOR.Mobile.FL.Android.Utils.SyncAdapter
{
    /// <summary>
    /// Bridges the platform sync framework to the injected sync service; every sync request and
    /// cancellation is forwarded there.
    /// </summary>
    public class SyncAdapter : AbstractThreadedSyncAdapter
    {
        private Context _context;

        /// <summary>
        /// Filled by IoCContainerUtils.InjectServiceDependencies in Initialize, so it is only
        /// usable after a constructor has run.
        /// </summary>
        [ServiceDependency]
        private ISyncService _syncService;

        public SyncAdapter(Context context, bool autoInitialize) : base(context, autoInitialize)
        {
            Initialize(context);
        }

        public SyncAdapter(Context context, bool autoInitialize, bool allowParallelSyncs)
            : base(context, autoInitialize, allowParallelSyncs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Both cancel overloads forward to the same CancelSync, so cancellation reaches the
        /// service whichever overload the framework calls.
        /// </summary>
        public override void OnSyncCanceled()
        {
            base.OnSyncCanceled();

            _syncService.CancelSync();
        }

        public override void OnSyncCanceled(Java.Lang.Thread thread)
        {
            base.OnSyncCanceled(thread);

            _syncService.CancelSync();
        }

        /// <summary>
        /// The container must be initialized before injection, because the framework can create
        /// this adapter before any other app code has set it up.
        /// </summary>
        private void Initialize(Context context)
        {
            _context = context;

            //  Ensure the container is initialized.
            IoCContainerUtils.InitializeContainer();

            //  Inject dependencies.
            IoCContainerUtils.InjectServiceDependencies(this);
        }

        /// <summary>
        /// Blocks the calling sync thread until RequestSyncAsync completes, so the framework sees
        /// the sync as finished only when it is. A failed sync (RequestSyncAsync reports most
        /// failures in its result rather than throwing) is recorded in syncResult when one is given.
        /// </summary>
        public override void OnPerformSync(Account account, Bundle extras, string authority,
            ContentProviderClient provider, SyncResult syncResult)
        {
            bool isSuccessfulSync;
            try
            {
                isSuccessfulSync = _syncService.RequestSyncAsync(false, false).GetAwaiter().GetResult().IsSuccessfulSync;
            }
            catch (System.Exception)
            {
                isSuccessfulSync = false;
            }
            if (!isSuccessfulSync && syncResult != null)
                syncResult.Stats.NumIoExceptions++;
        }
    }

    [Service(
        Name = "com.zendetor.fieldlog.SyncAdapterService",
        Exported = true)]
    [IntentFilter(new string[] { "android.content.SyncAdapter" })]
    [MetaData("android.content.SyncAdapter", Resource = "@xml/syncadapter")]
    public class SyncAdapterService : Service
    {
        // Guards the shared adapter so that concurrent service creation builds only one instance
        // per process.
        private static readonly object SyncLock = new object();
        private static SyncAdapter SyncAdapter;

        public override void OnCreate()
        {
            base.OnCreate();

            lock (SyncLock)
            {
                if (SyncAdapter == null)
                {
                    // The application context is used so the static adapter does not keep this
                    // service instance alive.
                    SyncAdapter = new SyncAdapter(ApplicationContext, true);
                }
            }
        }

        public override IBinder OnBind(Intent intent)
        {
            // The binder hands the framework its entry point to the single shared adapter.
            return SyncAdapter.SyncAdapterBinder;
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum]StartCommandFlags flags, int startId)
        {
            // Starting the service directly runs a sync with null account, authority, provider and
            // result. This works only because OnPerformSync ignores them. It runs on a pool thread,
            // because OnPerformSync blocks until the sync ends and this runs on the main thread.
            System.Threading.Tasks.Task.Run(() => SyncAdapter.OnPerformSync(null, Bundle.Empty, null, null, null));
            // Sticky asks the system to recreate the service after it is killed, and the restart
            // comes with a null intent.
            return StartCommandResult.Sticky;
        }
    }
}
