/*
 * Registers and removes an Android sync-adapter account and its hourly periodic sync, and can also
 * start the sync service directly. The constructor builds the account from string resources, plus
 * a periodic SyncRequest bound to that account and StubContentProvider.AUTHORITY. ScheduleSync and
 * RemoveSync both use these same two objects, so removal cancels the request that was scheduled.
 */
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Utils.SyncAdapter;
using System;

namespace CALBETOR.Mobile.FL.Android.Services.Scheduler
{
    public class SyncAdapterSchedulerService : ISchedulerService
    {
        private Account _account;
        private SyncRequest _periodicSyncRequest;

        /// <summary>
        /// 3600 seconds; the flex of 1800 lets the system run each periodic sync up to half an hour
        /// early within its period.
        /// </summary>
        private const int SYNC_INTERVAL = 60 * 60 /*seconds*/;
        private const int SYNC_INTERVAL_FLEX = SYNC_INTERVAL / 2;

        public SyncAdapterSchedulerService()
        {
            _account = new Account(Application.Context.GetString(Resource.String.syncaccount_AccountName),
                Application.Context.GetString(Resource.String.syncaccount_AccountType));

            _periodicSyncRequest =
                new SyncRequest.Builder().SyncPeriodic(SYNC_INTERVAL, SYNC_INTERVAL_FLEX)
                            .SetSyncAdapter(_account, StubContentProvider.AUTHORITY)
                            .SetExtras(Bundle.Empty).Build();
        }

        /// <summary>
        /// Starts SyncAdapterService with an explicit Intent, so this run is not scheduled through
        /// ContentResolver.
        /// </summary>
        public void RequestSync()
        {
            var callIntent = new Intent(Application.Context, typeof(SyncAdapterService));
            Application.Context.StartService(callIntent);
        }

        /// <summary>
        /// Reverses ScheduleSync in order: it turns off syncable and automatic sync, cancels
        /// pending syncs, then removes the account. Below API 21 it cancels by account and
        /// authority, since the SyncRequest overload needs 21. Removal uses RemoveAccountExplicitly
        /// from API 22 and RemoveAccount without a callback below that.
        /// </summary>
        public void RemoveSync()
        {
            var accountManager = Application.Context.GetSystemService(Context.AccountService) as AccountManager;
            ContentResolver.SetIsSyncable(_account, StubContentProvider.AUTHORITY, 0);
            ContentResolver.SetSyncAutomatically(_account, StubContentProvider.AUTHORITY, false);

            if ((int)global::Android.OS.Build.VERSION.SdkInt < 21)
            {
                ContentResolver.CancelSync(_account, StubContentProvider.AUTHORITY);
            }
            else
            {
                ContentResolver.CancelSync(_periodicSyncRequest);
            }

            if ((int)global::Android.OS.Build.VERSION.SdkInt < 22)
            {
                accountManager.RemoveAccount(_account, null, null);
            }
            else
            {
                accountManager.RemoveAccountExplicitly(_account);
            }
        }

        public void ScheduleSync()
        {
            var accountManager = Application.Context.GetSystemService(Context.AccountService) as AccountManager;
            // The account is added before the sync flags are set because those settings apply to
            // this account; the periodic request is registered last.
            accountManager.AddAccountExplicitly(_account, null, Bundle.Empty);

            ContentResolver.SetIsSyncable(_account, StubContentProvider.AUTHORITY, 1);
            ContentResolver.SetSyncAutomatically(_account, StubContentProvider.AUTHORITY, true);

            ContentResolver.RequestSync(_periodicSyncRequest);
        }
    }
}
