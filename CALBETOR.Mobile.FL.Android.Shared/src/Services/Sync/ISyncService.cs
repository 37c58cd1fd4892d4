/*
 * Contract for a sync service that declares its own Initialize and Terminate instead of using
 * IBusinessService. It raises completion and token-expiry events.
 */
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Sync
{
    public interface ISyncService
    {
        event EventHandler<bool> OnSyncCompleted;
        event EventHandler<EventArgs> OnTokenExpired;

        Task<SyncRequestEventArgs> RequestTCApprovalSyncAsync();
        /// <summary>
        /// Both flags have defaults, so a bare call passes notifyOnComplete true and
        /// invalidateApiCache false.
        /// </summary>
        Task<SyncRequestEventArgs> RequestSyncAsync(bool notifyOnComplete = true, bool invalidateApiCache = false);

        Task<bool> SendDBToFoundationAsync();

        Task<bool> PerformDataMigrationBeforeUpdateIfRequired();
        
        bool DeleteDatabase();
        void CancelSync();
        void Terminate();
        void Initialize();
    }
}
