/*
 * Stands in for the sync service without doing any work. The lifecycle calls do nothing. Every
 * sync request completes at once, reporting success with an empty message, and the database and
 * migration calls report true.
 */
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Sync
{
    public class MockSyncService : ISyncService
    {
        #region ISyncService Implementation
        /// <summary>
        /// Neither event is raised anywhere in this class, so subscribers are never told about a
        /// finished sync or an expired token.
        /// </summary>
        public event EventHandler<bool> OnSyncCompleted;
        public event EventHandler<EventArgs> OnTokenExpired;
        public void Initialize() { }
        public void Terminate() { }
        /// <summary>
        /// Both parameters are ignored. The returned task is already complete, so awaiting it
        /// finishes straight away.
        /// </summary>
        public async Task<SyncRequestEventArgs> RequestSyncAsync(bool notifyOnComplete = true, bool invalidateApiCache = false)
        {
            return await Task.FromResult(new SyncRequestEventArgs(true, ""));
        }

        public async Task<SyncRequestEventArgs> RequestTCApprovalSyncAsync()
        {
            return await Task.FromResult(new SyncRequestEventArgs(true, ""));
        }

        public async Task<bool> SendDBToFoundationAsync()
        {
            return await Task.FromResult(true);
        }

        public async Task<bool> PerformDataMigrationBeforeUpdateIfRequired()
        {
            return await Task.FromResult(true);
        }

        public bool DeleteDatabase()
        {
            return true;
        }

        public void CancelSync()
        {
        }
        #endregion
    }
}
