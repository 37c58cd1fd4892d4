/*
 * Declares the entry points that start synchronization work: a database refresh, sending a local
 * database file by path, and forced-update, general, approval and pre-process syncs.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ISyncTriggers
    {
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
        Task InitiateDatabaseRefresh();
        /// <summary>
        /// The platform defaults to PlatformEnum.Mobile, so only dbPath is required.
        /// </summary>
        Task<bool> SendLocalDBToFoundation(string dbPath, AppConfigurationCommon.PlatformEnum platformType = AppConfigurationCommon.PlatformEnum.Mobile);
        Task<bool> InitiateForceUpdateSync(string sqliteVersion);
        Task<bool> InitiateSync(bool invalidateApiCache = false);
        Task<bool> InitiateFLTCApprovalSync(DateTime startSyncTime);
        Task<bool> InitiatePreProcessSync(DelegateCredentials delegateCredentials);
    }
}
