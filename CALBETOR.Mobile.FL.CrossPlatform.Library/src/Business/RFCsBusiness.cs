/*
 * Stores RFC records in the local database for the current user and checks a role setting before
 * every public API method runs. Reads go through a raw SQL string that joins each Rfc row to Jobs
 * to get the job description, filtered by the user's company, client and user number. Saving
 * stamps the records with user and sync information, validates them, stores the valid ones and can
 * record each job number as recently used. Submitting and deleting are both soft deletes: records
 * are marked deleted, stamped with a UTC update time and flagged as unsynced.
 */
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class RFCsBusiness : CommonBusiness, IRFCsBusiness
    {
        /// <summary>
        /// Only Factory uses this constructor, and Factory fills every dependency itself.
        /// </summary>
        private RFCsBusiness() { }

        /// <summary>
        /// The user is read from userInformation here, and every query and filter in this class
        /// matches against it.
        /// </summary>
        public RFCsBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;

            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The order matters: UserInfo must be loaded before SettingsBusiness.Factory, because the
        /// settings business is built for that user and HasAccess depends on it.
        /// </summary>
        public static async Task<RFCsBusiness> Factory(IDBOperations dbObj)
        {
            RFCsBusiness toReturn = new RFCsBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);

            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);

            return toReturn;
        }

        #region API Methods

        /// <summary>
        /// The predicate runs inside GetAsync, and Count is taken on the list it returns, so
        /// soft-deleted rows are never counted.
        /// </summary>
        public async Task<int> GetRFCCount()
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            return (await _dbOperations.GetAsync<Rfc>(v => v.CompanyRowID == UserInfo.CompanyRowID && v.UserNo == UserInfo.UserName && v.ClientNo == UserInfo.ClientID && v.IsDeleted == false)).Count;
        }

        /// <summary>
        /// Placeholders are filled as table/column pairs, so Rfc.ClientNo comes from {0} and {1}.
        /// The LEFT JOIN keeps RFCs that have no matching job, and IfNull turns their missing
        /// description into ''.
        /// </summary>
        private string BuildRFCsQuery(string jobNo, string id)
        {
            string rfcTable = "Rfc";
            string jobsTable = "Jobs";
            string userName = UserInfo.UserName;
            // Doubling single quotes keeps the name inside its SQL literal, so O'Neil is written
            // as 'O''Neil'.
            if (userName.Contains("'"))
            {
                userName = userName.Replace("'", "''");
            }

            string queryTemplate =
                @"
                SELECT {0}.{1},
                       {2}.{3},
	                   {4}.{5},
	                   {6}.{7},
	                   {8}.{9},
	                   {10}.{11},
	                   {12}.{13},
	                   {14}.{15},
	                   {16}.{17},
	                   {18}.{19},
	                   {20}.{21},
	                   {22}.{23},
	                   {24}.{25},
                       {26}.{27},
                       {28}.{29},
                       {30}.{31},
                       {32}.{33},
                       {34}.{35},
                       {36}.{37} as {38},  
	                   IfNull({39}.{40}, '') as {41}             
                FROM {42}  
                LEFT JOIN {43} ON {44}.{45} = {46}.{47}
                WHERE {48}.{49} = {50} AND {51}.{52} = 0
                AND {53}.{54} = '{55}' AND {56}.{57} = '{58}'";
            // Argument order must match the placeholder numbers exactly. {38} and {41} are the
            // JobNo and job_full_description aliases, and {50} is CompanyRowID, which goes in
            // without quotes. Adding a column means renumbering every later placeholder.
            string query = string.Format(queryTemplate,

                rfcTable, "ClientNo",
                rfcTable, "UserNo",
                rfcTable, "CompanyRowID",
                rfcTable, "CreateDate",
                rfcTable, "RFCDate",
                rfcTable, "RespondByDate",
                rfcTable, "EstimatedIncome",
                rfcTable, "Quantity",
                rfcTable, "EstimatedCost",
                rfcTable, "Units",
                rfcTable, "Description",
                rfcTable, "UpdateDate",
                rfcTable, "IsSelected",
                rfcTable, "IsSynced",
                rfcTable, "IsSubmitted",
                rfcTable, "IsValid",
                rfcTable, "ID",
                rfcTable, "IsDeleted",
                rfcTable, "JobNo", "JobNo",
                jobsTable, "job_full_description", "job_full_description",

                rfcTable,
                jobsTable,
                jobsTable, "job_no",
                rfcTable, "JobNo",

                rfcTable, "CompanyRowID", UserInfo.CompanyRowID,
                rfcTable, "IsDeleted",
                rfcTable, "ClientNo", UserInfo.ClientID,
                rfcTable, "UserNo", userName);

            // A null id or jobNo adds no filter. An empty string still adds one and matches only
            // an empty value.
            if (id != null)
            {

                query = query + " AND " + rfcTable + ".ID = '" + id.Replace("'", "''") + "'";
            }
            if (jobNo != null)
            {

                query = query + " AND " + rfcTable + ".JobNo = '" + jobNo.Replace("'", "''") + "'";
            }
            return query;

        }

        /// <summary>
        /// With both filters null, the query returns all of the user's non-deleted RFCs, and
        /// QueryAsync maps each row onto an Rfc.
        /// </summary>
        private async Task<List<Rfc>> GetRFCsAsync(bool listOnly, string jobNo = null,string id=null)
        {
            string query = BuildRFCsQuery(jobNo,id);
            return await _dbOperations.QueryAsync<Rfc>(query);
        }

        public async Task<List<Rfc>> GetRFCsAsync()
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            return await GetRFCsAsync(false);
        }
        public async Task<List<Rfc>> GetRFCsListAsync()
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            return await GetRFCsAsync(true);
        }

        public async Task<List<Rfc>> GetRFCByJobNoAsync(string jobNo)
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            return await GetRFCsAsync(false, jobNo, null);
        }

        public async Task<Rfc> GetRFCByIdAsync(string id)
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

           // FirstOrDefault returns null when no non-deleted RFC of this user has the given id.
           return (await GetRFCsAsync(false, null,id)).FirstOrDefault();
        }

        public async Task<MultiTransactionResult<Rfc>> SaveRFCs(List<Rfc> rfcList, bool saveRecentlyUsedMaintenanceItems)
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            MultiTransactionResult<Rfc> result = new MultiTransactionResult<Rfc>();

            // Stamping happens before validation, so valid and invalid records both pass through
            // it.
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(rfcList, UserInfo);

            var validationResult = FLValidator.ValidateRFCs(rfcList);
            // Invalid records do not stop the valid ones. For example, 3 RFCs with 1 invalid gives
            // 2 saved in SuccessResult and 1 in ErrorResult.InvalidObjects.
            if (validationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }
            List<Rfc>  validRFCs= validationResult.ValidRecords;
            if (validRFCs.Count > 0)
            {

                var savedRFCS = await _dbOperations.SaveAsync(validRFCs, false);
                result.SuccessResult.AddRange(savedRFCS);

                if (saveRecentlyUsedMaintenanceItems)
                {
                    // One push happens per saved RFC under the "Jobs" resource, in list order, so
                    // the job of the last RFC ends up first in the recent list.
                    foreach (Rfc rfc in validRFCs)
                    {
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(Jobs).Name, rfc.JobNo, UserInfo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This is a soft delete. Null or empty ids, and ids with no stored record, are skipped,
        /// and the method returns true in every case.
        /// </summary>
        public async Task<bool> DeleteRFCs(List<string> recordIds, bool submitted)
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            List<Rfc> items = new List<Rfc>();
            foreach (string recordId in recordIds)
            {
                if (!string.IsNullOrEmpty(recordId))
                {
                    Rfc rfc = await _dbOperations.GetAsync<Rfc>(recordId);
                    if (rfc != null)
                    {
                        rfc.IsDeleted = true;

                        // When submitted is false, IsSubmitted is left as it is rather than
                        // cleared.
                        if (submitted)
                        {
                            rfc.IsSubmitted = submitted;
                        }
                        rfc.UpdateDate = DateTime.Now.ToUniversalTime();
                        rfc.IsSynced = false;

                        items.Add(rfc);
                    }
                }
            }

            // All changed records are saved in one call, and nothing is saved when none were
            // found.
            if (items.Count > 0)
            {
                await _dbOperations.SaveAsync(items, false);
            }

            return true;
        }

        public async Task<bool> SubmitRFCs(List<string> ids)
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            if (ids.Count > 0)
            {
                MaintenanceBusiness maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
                // The count check above runs on the unfiltered list, so a list of only empty ids
                // still gets this far and ends with nothing to delete.
                ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);

                List<string> recordIdsToDelete = new List<string>();
                // Only RFCs that are not already deleted are picked, so repeated or
                // already-submitted ids drop out here. DeleteRFCs then reloads each record by id
                // and checks access again.
                List<Rfc> rfcs = (await _dbOperations.GetAsync<Rfc>(i => ids.Contains(i.ID) && i.IsDeleted == false)).ToList();
                foreach (Rfc rfc in rfcs)
                {
                    if (rfc != null)
                    {
                        recordIdsToDelete.Add(rfc.ID);
                    }
                }
                // Passing true marks each record as submitted as well as deleted.
                await DeleteRFCs(recordIdsToDelete, true);
            }
            return true;
        }
        public async Task<bool> SubmitAllRFCs()
        {
            if (!(await HasAccess()))
            {
                throw new ForbiddenOperationException();
            }

            // Every Rfc row is loaded and filtered in memory to the user's RFCs that are neither
            // deleted nor submitted.
            IEnumerable<Rfc> allRFCs = (await _dbOperations.GetAsync<Rfc>()).Where(o => o.CompanyRowID == UserInfo.CompanyRowID && o.UserNo == UserInfo.UserName && o.ClientNo == UserInfo.ClientID && o.IsDeleted == false && o.IsSubmitted == false);
            if (allRFCs.Any())
            {
                return await SubmitRFCs(allRFCs.Select(i => i.ID).ToList());
            }
            else
            {
                // When nothing is pending, true is returned without calling SubmitRFCs.
                return true;
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Missing role settings, or an IsRFCEnabled without a value, count as no access.
        /// </summary>
        private async Task<bool> HasAccess()
        {
            RoleSetting roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings?.IsRFCEnabled ?? false;
        }
        #endregion

        #region PRIVATE PROPERTIES

        /// <summary>
        /// Only Factory sets this field; the public constructor does not.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        private User UserInfo { get; set; }
        private ISettingsBusiness _settingsBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;

        #endregion
    }
}
