/*
 * Manages SyncTest records through the database operations object: counting, reading, saving and
 * soft-deleting them. Instances come from the async Factory, which builds the helper business
 * objects and loads the current user, because saving stamps records with that user. Listing
 * excludes records flagged deleted, while fetching by id does not. Deletion flags records rather
 * than removing them, then saves them in one batch.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class SyncTestBusiness : CommonBusiness, ISyncTestBusiness
    {
        private IServicesBusiness _servicesBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        private ISettingsBusiness _settingsBusiness;

        private User UserInfo { get; set; }

        /// <summary>
        /// Private so callers must go through Factory, which fills UserInfo and settings before any
        /// method runs.
        /// </summary>
        private SyncTestBusiness()
        {
        }

        public static async Task<SyncTestBusiness> Factory(IDBOperations dbObj)
        {
            SyncTestBusiness toReturn = new SyncTestBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            // The user must be loaded here before the settings factory below receives it, and
            // SaveSyncTest later passes it to record stamping.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);
            return toReturn;
        }

        public async Task<int> GetSyncTestCount()
        {
            // Fetches every non-deleted record and counts them in memory.
            var syncTests = await _dbOperations.GetAsync<SyncTest>(x => x.IsDeleted == false);
            return syncTests.Count;
        }

        /// <summary>
        /// Returns SyncTest by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private async Task<List<SyncTest>> GetSyncTestAsync(string id)
        {
            // A null or whitespace id returns all non-deleted records. A real id matches on ID
            // with no IsDeleted filter, so a soft-deleted record can still be found.
            if (!string.IsNullOrWhiteSpace(id))
            {
                return await _dbOperations.GetAsync<SyncTest>(x => x.ID == id);
            }
            else
            {
                return await _dbOperations.GetAsync<SyncTest>(x => x.IsDeleted == false);
            }
        }

        public async Task<List<SyncTest>> GetSyncTestAsync()
        {
            return await GetSyncTestAsync(null);
        }

        public async Task<SyncTest> GetSyncTestByIdAsync(string id)
        {
            var syncTests = await GetSyncTestAsync(id);

            // Yields null when no record has the given id.
            return syncTests.FirstOrDefault();
        }

        /// <summary>
        /// Returns list of SyncTests
        /// </summary>
        /// <returns></returns>
        public async Task<List<SyncTest>> GetSyncTestListAsync()
        {
            return await GetSyncTestAsync();
        }

        public async Task<MultiTransactionResult<SyncTest>> SaveSyncTest(List<SyncTest> syncTestList)
        {
            MultiTransactionResult<SyncTest> result = new MultiTransactionResult<SyncTest>();

            // Stamping runs before the empty check. With an empty list nothing is saved, and the
            // result gains no success entries.
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(syncTestList, UserInfo);
            if (syncTestList.Count > 0)
            {
                var syncTestResult = await _dbOperations.SaveAsync(syncTestList, false);
                result.SuccessResult.AddRange(syncTestResult);
            }
            return result;
        }

        public async Task<bool> DeleteSyncTest(List<string> recordIds, bool submitted)
        {
            List<SyncTest> items = new List<SyncTest>();

            // Blank ids and ids with no stored record are skipped without error.
            foreach (var id in recordIds)
            {
                if (!string.IsNullOrWhiteSpace(id))
                {
                    SyncTest item = await _dbOperations.GetAsync<SyncTest>(id);
                    if (item != null)
                    {
                        // Records stay in storage. Only the flags change, which is why listings
                        // filter on IsDeleted.
                        item.IsDeleted = true;
                        if (submitted)
                        {
                            item.IsSubmitted = true;
                        }
                        // The timestamp is stored in UTC, and IsSynced is reset so the deletion is
                        // not treated as already synced.
                        item.UpdateDate = DateTime.Now.ToUniversalTime();
                        item.IsSynced = false;
                        items.Add(item);
                    }
                }
            }

            if (items.Count > 0)
            {
                await _dbOperations.SaveAsync(items, false);
            }

            // Returns true whether or not any record was found or saved.
            return true;
        }
    }
}
