/*
 * Keeps the signed-in user's material records (headers with their item lines) in the local
 * database. It reads them with hand-built SQL joins, saves them after validation, and flags them
 * deleted or submitted. Every public instance method except GetMaterialsCount first calls
 * HasAccess and throws ForbiddenOperationException when material is disabled for the role. Reads
 * run a header query and an item query, attach items to headers by header ID and, unless only a
 * list is wanted, blank job, cost code and description values the user's current filters no longer
 * allow. Saves stamp audit data, validate against company settings, store the header, then replace
 * all its item rows with freshly keyed copies. The delete and submit operations never remove rows;
 * they set IsDeleted and IsSubmitted and clear IsSynced.
 */
using FluentValidation;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// There are two ways to build this: the public constructor takes ready-made dependencies,
    /// while Factory creates them itself and fetches the user from the services layer.
    /// </summary>
    public class MaterialBusiness : CommonBusiness, IMaterialBusiness
    {
        /// <summary>
        /// Only Factory assigns this; the public constructor leaves it null, and the shown code
        /// uses it only inside Factory to fetch the user.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// This user's company, client, user name, company number and role scope the queries,
        /// filters and audit stamps below. It is set once, during construction.
        /// </summary>
        private User UserInfo { get; set; }
        /// <summary>
        /// Used only by Factory, which fills in every field itself.
        /// </summary>
        private MaterialBusiness() { }
        public MaterialBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// Construction is async because the user info needs an awaited service call, and the
        /// settings business needs that user, so the two are fetched in this order. The user ID and
        /// access token come from the inherited _authModel.
        /// </summary>
        public static async Task<MaterialBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new MaterialBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = (await toReturn._servicesBusiness.GetUserInfo((toReturn._authModel).UserID, (toReturn._authModel).AccessToken));
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);
            return toReturn;
        }
        #region IMaterialBusiness Members
        /// <summary>
        /// Returns the full read: headers with their items, with stale job and cost code keys
        /// blanked (listOnly is false).
        /// </summary>
        public async Task<List<MaterialHeader>> GetUserMaterialAsync()
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            return await this.GetMaterialAsync(false);
        }
        /// <summary>
        /// Runs the full read with the ID filter applied to both queries. Returns null when this
        /// user has no matching header that isn't deleted.
        /// </summary>
        public async Task<MaterialHeader> GetMaterialById(string id)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            return (await this.GetMaterialAsync(false, id)).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same queries as GetUserMaterialAsync but skips the maintenance-key filtering,
        /// so values come straight from the joins.
        /// </summary>
        public async Task<List<MaterialHeader>> GetMaterialListAsync()
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            return await this.GetMaterialAsync(true);
        }

        public async Task<MultiTransactionResult<MaterialHeader>> SaveMaterialAsync(MaterialHeader materialVm, bool saveRecentlyUsedMaintenanceItems)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            MultiTransactionResult<MaterialHeader> result = new MultiTransactionResult<MaterialHeader>();

            //Add audit trail
            materialVm.UpdateCloudRecordWithUserAndSyncInformation(this.UserInfo);
            // Items take the header's user number as their UserName, which is the column the item
            // read query filters on.
            for (var i = 0; i < materialVm.MaterialItems.Count(); i++)
            {
                materialVm.MaterialItems[i].UserName = materialVm.UserNo;
            }

            // Company settings drive the validation rules, so they are fetched on every save.
            CompanySetting settings = await this._settingsBusiness.GetCompanySettingsAsync();
            //validate records
            var validationResult = FLValidator.ValidateMaterials(new List<MaterialHeader>() { materialVm }, settings);

            // Rejected headers go back to the caller in ErrorResult, and nothing is written for
            // them.
            if (validationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            var validMaterialVms = validationResult.ValidRecords;
            if (validMaterialVms.Count > 0)
            {
                // The header row is written first.
                // RefreshMaterialItemsAssociatedWithMaterialHeader then deletes and re-inserts its
                // item rows, so item IDs change on every save.
                var savedMaterial = (await this._dbOperations.SaveAsync(validMaterialVms)).FirstOrDefault();
                var materialReloaded = (await this.RefreshMaterialItemsAssociatedWithMaterialHeader(validMaterialVms.FirstOrDefault()));

                result.SuccessResult.AddRange(new List<MaterialHeader> { materialReloaded });
                // Recently used lists are updated only when the caller asks and only after a
                // header passed validation and was saved.
                if (saveRecentlyUsedMaintenanceItems)
                {
                    await this.SaveRecentlyUsedUserMaterial(materialReloaded);
                }
            }
            return result;
        }

        /// <summary>
        /// Items are deleted before headers. Returns false without touching anything when every ID
        /// is null or empty. Otherwise returns true, because the helpers' boolean results don't
        /// affect the return value.
        /// </summary>
        public async Task<bool> DeleteMaterialRecordsByHeaderID(List<string> headerIds, bool submitted)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            if (!UtilityService.FilterOutNullAndEmptyFromStringList(headerIds).Any())
            {
                return false;
            }

            // Collects only items of these headers that aren't already deleted; Distinct removes
            // repeats before the per-ID loop.
            var materialItemIds = (await this.GetMaterialItemsByHeaderIDs(headerIds)).Select(o => o.ID).Distinct().ToList();
            await this.DeleteMaterialItemsByID(materialItemIds, submitted);
            await this.DeleteMaterialHeadersByID(headerIds, submitted);

            return true;
        }
        /// <summary>
        /// Soft delete: each header is reloaded, flagged deleted, stamped with UTC time, given the
        /// submitted flag, marked unsynced and saved. It stops and returns false at the first ID
        /// with no row, and headers already updated stay saved; for example, IDs [a, missing, c]
        /// update only a.
        /// </summary>
        public async Task<bool> DeleteMaterialHeadersByID(List<string> recordIds, bool submitted)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            recordIds = UtilityService.FilterOutNullAndEmptyFromStringList(recordIds);
            foreach (var recordId in recordIds)
            {
                var record = await this._dbOperations.GetAsync<MaterialHeader>(recordId);
                if (record == null)
                {
                    return false;
                }
                record.IsDeleted = true;
                record.UpdateDate = DateTime.Now.ToUniversalTime();
                record.IsSubmitted = submitted;
                record.IsSynced = false;
                await this._dbOperations.SaveAsync<MaterialHeader>(record);
            }
            return true;
        }
        /// <summary>
        /// Same soft-delete steps as DeleteMaterialHeadersByID, applied to item rows, including the
        /// stop at the first missing ID.
        /// </summary>
        public async Task<bool> DeleteMaterialItemsByID(List<string> itemIDs, bool submitted)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            itemIDs = UtilityService.FilterOutNullAndEmptyFromStringList(itemIDs);
            foreach (var recordId in itemIDs)
            {
                var record = await this._dbOperations.GetAsync<MaterialItem>(recordId);
                if (record == null)
                {
                    return false;
                }
                record.IsDeleted = true;
                record.UpdateDate = DateTime.Now.ToUniversalTime();
                record.IsSubmitted = submitted;
                record.IsSynced = false;
                await this._dbOperations.SaveAsync<MaterialItem>(record);
            }
            return true;
        }
        /// <summary>
        /// Submission is a soft delete with submitted set to true, applied to the chosen headers
        /// and their items.
        /// </summary>
        public async Task<bool> SubmitMaterialByHeaderIDs(List<string> ids)
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);
            if (ids.Count <= 0)
            {
                return false;
            }

            //retrieve all records to submit
            var materialHeaders = await this._dbOperations.GetAsync<MaterialHeader>(i => ids.Contains(i.ID) && i.IsDeleted == false);
            var materialHeadersToSubmit = materialHeaders.ToList();
            // Items are fetched for all requested IDs, but only those belonging to a header found
            // above are marked, so items of deleted or unknown headers are left alone.
            var materialItems = await this.GetMaterialItemsByHeaderIDs(ids);

            List<string> headerIdsToDelete = new List<string>();
            List<string> itemsIdsToDelete = new List<string>();
            foreach (var materialHeader in materialHeadersToSubmit)
            {
                headerIdsToDelete.Add(materialHeader.ID);
                itemsIdsToDelete.AddRange(materialItems.Where(o => o.MaterialHeaderRecordID == materialHeader.ID).Select(x => x.ID));
            }
            // Items are marked first, headers afterwards. Returns true even when none of the
            // requested headers was found.
            await this.DeleteMaterialItemsByID(itemsIdsToDelete, true);
            await this.DeleteMaterialHeadersByID(headerIdsToDelete, true);
            return true;
        }

        /// <summary>
        /// Returns items of any of the given headers, leaving out ones already flagged deleted.
        /// </summary>
        private async Task<List<MaterialItem>> GetMaterialItemsByHeaderIDs(List<string> ids)
        {
            return (await this._dbOperations.GetAsync<MaterialItem>(i => ids.Contains(i.MaterialHeaderRecordID) && i.IsDeleted == false)).ToList();
        }

        /// <summary>
        /// Submits every open header of the current user: same company, user name and client, not
        /// deleted and not yet submitted.
        /// </summary>
        public async Task<bool> SubmitAllMaterial()
        {
            if (!await this.HasAccess())
                throw new ForbiddenOperationException();
            // The filter runs in memory after loading every header row, because the data layer is
            // called with a null expression.
            var materialHeaders = (await this._dbOperations.GetAsync<MaterialHeader>(expression: null)).Where(o => o.CompanyRowID == UserInfo.CompanyRowID && o.UserNo == UserInfo.UserName && o.ClientNo == UserInfo.ClientID && !o.IsDeleted && !o.IsSubmitted);
            if (materialHeaders.Any())
            {
                return await this.SubmitMaterialByHeaderIDs(new List<string>(materialHeaders.Select(i => i.ID)));
            }
            // Nothing open to submit also counts as success.
            return true;
        }
        /// <summary>
        /// Counts every non-deleted header row in the table, with no access check and no user,
        /// company or client filter.
        /// </summary>
        public async Task<int> GetMaterialsCount()
        {
            var result = await this._dbOperations.GetAsync<MaterialHeader>(x => x.IsDeleted == false);
            return result.Count;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds the header SELECT. Each header is joined to its warehouse or vendor, job, phase,
        /// budget phase/cost code row and cost code through LEFT JOINs, so a header still appears
        /// when a lookup row is missing. userName must arrive with its quotes already doubled; the
        /// header ID is doubled here.
        /// </summary>
        private string BuildMaterialsQuery(string userName, string MaterialHeaderRecordID)
        {
            string materialTableName = nameof(MaterialHeader);
            string warehousesTableName = nameof(Warehouses);
            string vendorsTableName = nameof(Vendors);
            string jobsTableName = nameof(Jobs);
            string phasesTableName = nameof(Phases);
            string jobBudgetPhaseCostCodeTableName = nameof(JobBudgetPhaseCostCode);
            string costCodesTableName = nameof(CostCodes);

            // For jobs whose cost_code_method equals JOB_BUDGETED_COST_CODE_METHOD, the phase and
            // cost code descriptions come from JobBudgetPhaseCostCode as trimmed number, ' - ',
            // name (phase '  10' named Framing gives '10 - Framing'); other jobs use Phases and
            // CostCodes. The job_phase and job_cost_code columns always use the budget row and are
            // NULL when none joined, since concatenating NULL gives NULL. CategoryNo 'W' joins
            // FromNo to warehouses, 'V' to vendors. DISTINCT collapses identical rows the joins
            // repeat.
            var sqlMaterials =
                $@"
                SELECT DISTINCT {materialTableName}.{nameof(MaterialHeader.ClientNo)},
                       {materialTableName}.{nameof(MaterialHeader.UserNo)},
                       {materialTableName}.{nameof(MaterialHeader.CompanyRowID)},
                       {materialTableName}.{nameof(MaterialHeader.CategoryNo)},
                       {materialTableName}.{nameof(MaterialHeader.FromNo)},
                       {materialTableName}.{nameof(MaterialHeader.MaterialDate)},
                       {materialTableName}.{nameof(MaterialHeader.CreateDate)},
                       {materialTableName}.{nameof(MaterialHeader.UpdateDate)},
                       {materialTableName}.{nameof(MaterialHeader.RoleID)},
                       {materialTableName}.{nameof(MaterialHeader.IsSelected)},
                       {materialTableName}.{nameof(MaterialHeader.IsSynced)},
                       {materialTableName}.{nameof(MaterialHeader.IsSubmitted)},
                       {materialTableName}.{nameof(MaterialHeader.IsValid)},
                       {materialTableName}.{nameof(MaterialHeader.ID)},
                       {materialTableName}.{nameof(MaterialHeader.IsDeleted)},
                       {jobsTableName}.{nameof(Jobs.cost_code_method)} as {nameof(MaterialHeader.CostCodeMethod)},
                       IfNull({warehousesTableName}.{nameof(Warehouses.warehouse_full_description)}, '') as {nameof(MaterialHeader.warehouse_full_description)},
                       IfNull({vendorsTableName}.{nameof(Vendors.vendor_full_description)}, '') as {nameof(MaterialHeader.vendor_full_description)},
                       {jobsTableName}.{nameof(Jobs.job_no)} as {nameof(MaterialHeader.JobNo)}, 
                       IfNull({jobsTableName}.{nameof(Jobs.job_full_description)}, '') as {nameof(MaterialHeader.job_full_description)}, 
                       {phasesTableName}.{nameof(Phases.phase_no)} as {nameof(MaterialHeader.ToPhaseNo)},
	                    (CASE WHEN {jobsTableName}.{nameof(Jobs.cost_code_method)} = '{FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD}'
                              THEN trim({jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.phase_no)}) || ' - ' || {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.PhaseName)}            
                              ELSE {phasesTableName}.{nameof(Phases.phase_full_description)} 
                              END) as {nameof(MaterialHeader.phase_full_description)},
						{costCodesTableName}.{nameof(CostCodes.cost_code_no)} as {nameof(MaterialHeader.ToCostCodeNo)},		
						 (CASE WHEN {jobsTableName}.{nameof(Jobs.cost_code_method)} = '{FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD}' 
                              THEN trim({jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.cost_code_no)}) || ' - ' || {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.CostCodeName)}
                              ELSE {costCodesTableName}.{nameof(CostCodes.cost_code_full_description)}                              
                              END) as {nameof(MaterialHeader.cost_code_full_description)},
						  (trim({jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.phase_no)}) || ' - ' || {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.PhaseName)}) as {nameof(MaterialHeader.job_phase_full_description)},
                          (trim({jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.cost_code_no)}) || ' - ' || {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.CostCodeName)}) as {nameof(MaterialHeader.job_cost_code_full_description)}                 
                FROM {materialTableName}                
                LEFT JOIN {warehousesTableName} ON {warehousesTableName}.{nameof(Warehouses.warehouse_no)} = {materialTableName}.{nameof(MaterialHeader.FromNo)} AND 
                {materialTableName}.{nameof(MaterialHeader.CategoryNo)} = 'W'
                LEFT JOIN {vendorsTableName} ON {vendorsTableName}.{nameof(Vendors.vendor_no)} = {materialTableName}.{nameof(MaterialHeader.FromNo)} AND 
                {materialTableName}.{nameof(MaterialHeader.CategoryNo)} = 'V'
                LEFT JOIN {jobsTableName} ON {jobsTableName}.{nameof(Jobs.job_no)} = {materialTableName}.{nameof(MaterialHeader.JobNo)}
                LEFT JOIN {phasesTableName} ON {phasesTableName}.{nameof(Phases.phase_no)} = {materialTableName}.{nameof(MaterialHeader.ToPhaseNo)}
                LEFT JOIN {jobBudgetPhaseCostCodeTableName} ON {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.job_no)} = {materialTableName}.{nameof(MaterialHeader.JobNo)}
                AND {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.phase_no)} = IfNull({phasesTableName}.{nameof(Phases.phase_no)}, '         1')
                AND {jobBudgetPhaseCostCodeTableName}.{nameof(JobBudgetPhaseCostCode.cost_code_no)} = {materialTableName}.{nameof(MaterialHeader.ToCostCodeNo)}
                LEFT JOIN {costCodesTableName} ON {costCodesTableName}.{nameof(CostCodes.cost_code_no)} = {materialTableName}.{nameof(MaterialHeader.ToCostCodeNo)}
                WHERE {materialTableName}.{nameof(MaterialHeader.CompanyRowID)} = {UserInfo.CompanyRowID} AND {materialTableName}.{nameof(MaterialHeader.IsDeleted)} = 0
                AND {materialTableName}.{nameof(MaterialHeader.ClientNo)} = '{UserInfo.ClientID}' AND {materialTableName}.{nameof(MaterialHeader.UserNo)} = '{userName}'";

            // Restricts the query to one header. Quotes in the ID are doubled so the value stays
            // inside the SQL literal.
            if (MaterialHeaderRecordID != null)
            {
                sqlMaterials += " AND " + materialTableName + ".ID = '" + MaterialHeaderRecordID.Replace("'", "''") + "'";
            }

            return sqlMaterials;
        }
        /// <summary>
        /// Item SELECT, with descriptions joined from Items. It filters only on user name and the
        /// deleted flag, not on company or client, so without a header ID it returns all the user's
        /// items and GetMaterialAsync pairs them with headers.
        /// </summary>
        private string BuildMaterialItemsQuery(string userName, string MaterialHeaderRecordID)
        {
            var tableName = nameof(MaterialItem);
            var itemsTableName = nameof(Items);

            var sqlMaterialItems = $@"
                SELECT DISTINCT {tableName}.MaterialHeaderRecordID,
                       {tableName}.UserName,
                       {tableName}.Quantity,
                       {tableName}.UnitNo,
                       {tableName}.UpdateDate,
                       {tableName}.IsSelected,
                       {tableName}.IsSynced,
                       {tableName}.IsSubmitted,
                       {tableName}.IsValid,
                       {tableName}.ID,
                       {tableName}.IsDeleted,
                       IfNull({itemsTableName}.item_no, '') as ItemNo,
                       IfNull({itemsTableName}.description, '') as item_description,
                       IfNull({itemsTableName}.item_full_description, '') as item_full_description
                FROM {tableName}                
                LEFT JOIN {itemsTableName} ON {itemsTableName}.item_no = {tableName}.ItemNo
                WHERE {tableName}.IsDeleted = 0
                AND {tableName}.UserName = '{userName}'";

            if (MaterialHeaderRecordID != null)
            {
                sqlMaterialItems += " AND " + tableName + ".MaterialHeaderRecordID = '" + MaterialHeaderRecordID.Replace("'", "''") + "'";
            }

            return sqlMaterialItems;
        }

        /// <summary>
        /// Both queries run before the empty check, so the item query runs even when no headers
        /// come back.
        /// </summary>
        private async Task<List<MaterialHeader>> GetMaterialAsync(bool listOnly, string MaterialHeaderRecordID = null)
        {
            string userName = UserInfo.UserName;
            // Quotes are doubled once here, for both queries; for example, a'b becomes a''b.
            if (userName.Contains("'"))
            {
                userName = userName.Replace("'", "''");
            }

            var sqlMaterials = this.BuildMaterialsQuery(userName, MaterialHeaderRecordID);
            var sqlMaterialItems = this.BuildMaterialItemsQuery(userName, MaterialHeaderRecordID);

            var materialHeaders = await this._dbOperations.QueryAsync<MaterialHeader>(sqlMaterials);
            var materialItems = await this._dbOperations.QueryAsync<MaterialItem>(sqlMaterialItems);

            if (!materialHeaders.Any())
                return materialHeaders;

            // Items attach by header ID; items whose header isn't in the result are dropped.
            foreach (var material in materialHeaders)
            {
                material.MaterialItems.AddRange(materialItems.Where(o => o.MaterialHeaderRecordID == material.ID));
            }

            // Changes the headers in place; does nothing when listOnly is true.
            await this.EmptyFilteredMaterialMaintenanceKeys(materialHeaders, listOnly);

            return materialHeaders;
        }
        /// <summary>
        /// Swaps the header's item list for the rows the database returned after re-insertion, so
        /// the caller sees the new item IDs.
        /// </summary>
        private async Task<MaterialHeader> RefreshMaterialItemsAssociatedWithMaterialHeader(MaterialHeader materialHeader)
        {
            var modifiedMaterialitems = await this.RefreshDatabaseMaterialItems(materialHeader);
            materialHeader.MaterialItems.Clear();
            materialHeader.MaterialItems.AddRange(modifiedMaterialitems);
            return materialHeader;
        }

        /// <summary>
        /// Always pushes the job, phase and cost code. The source is pushed under Warehouses for
        /// category W or Vendors for V, compared after trimming and upper-casing; any other
        /// category adds no source.
        /// </summary>
        private async Task SaveRecentlyUsedUserMaterial(MaterialHeader record)
        {
            await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Jobs), record.JobNo, UserInfo);
            await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Phases), record.ToPhaseNo, UserInfo);
            await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(CostCodes), record.ToCostCodeNo, UserInfo);
            if (record.CategoryNo.Trim().ToUpper() == "W")
            {
                await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Warehouses), record.FromNo, UserInfo);
            }
            else if (record.CategoryNo.Trim().ToUpper() == "V")
            {
                await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Vendors), record.FromNo, UserInfo);
            }
        }
        /// <summary>
        /// Hard-deletes every stored item row of the header, then re-inserts the in-memory items
        /// with new GUID IDs, the header's ID and user, one shared UTC timestamp and IsSynced
        /// false. For example, stored items x and y come back as two rows with new IDs, and stored
        /// items missing from the in-memory list are gone.
        /// </summary>
        private async Task<List<MaterialItem>> RefreshDatabaseMaterialItems(MaterialHeader materialHeader)
        {
            await this.DeleteMaterialItemsForMaterialHeader(materialHeader.ID);

            // now is read once, so all items get the same UpdateDate.
            DateTime now = DateTime.Now;
            materialHeader.MaterialItems = materialHeader.MaterialItems.Select(m =>
            {
                m.UserName = materialHeader.UserNo;
                m.MaterialHeaderRecordID = materialHeader.ID;
                m.UpdateDate = now.ToUniversalTime();
                m.RecordID = Guid.NewGuid();
                m.ID = m.RecordID.ToString();
                m.IsSynced = false;
                return m;
            }).ToList();

            return await this._dbOperations.SaveAsync(materialHeader.MaterialItems);
        }
        /// <summary>
        /// Unlike the soft deletes above, this removes rows, including ones already flagged
        /// deleted, because the lookup has no IsDeleted filter. Always returns true.
        /// </summary>
        private async Task<bool> DeleteMaterialItemsForMaterialHeader(string MaterialHeaderRecordID)
        {
            //Load the currently selected material entry entities
            var entitiesToDelete = await this.GetMaterialItemsByMaterialHeaderRecordID(MaterialHeaderRecordID);
            if (entitiesToDelete.Any())
            {
                await this._dbOperations.DeleteAsync(entitiesToDelete);
            }
            return true;
        }
        /// <summary>
        /// Returns all items of the header, whatever their deleted flag.
        /// </summary>
        private async Task<List<MaterialItem>> GetMaterialItemsByMaterialHeaderRecordID(string ID)
        {
            return await this._dbOperations.GetAsync<MaterialItem>(o => o.MaterialHeaderRecordID == ID);
        }
        /// <summary>
        /// Clears keys the user may no longer pick. Jobs come from GetJobsAsync(true), narrowed to
        /// the headers' job numbers; a header whose job isn't among them gets an empty JobNo and
        /// job description. Allowed cost codes come from FilterCostCodes for the job's method, job
        /// and phase, using the role's filters and company settings. A ToCostCodeNo outside that
        /// set becomes empty.
        /// </summary>
        private async Task EmptyFilteredMaterialMaintenanceKeys(List<MaterialHeader> materialHeaders, bool listOnly)
        {
            if (!listOnly)
            {
                MaintenanceBusiness maintenanceBusiness = await MaintenanceBusiness.Factory(this._dbOperations);

                var jobsFull = await maintenanceBusiness.GetJobsAsync(true);
                var updatedJobNos = materialHeaders.Select(o => o.JobNo);
                var jobs = jobsFull.Where(o => updatedJobNos.Contains(o.job_no)).ToList();


                // All non-deleted jobs of the company, without the GetJobsAsync filtering. They
                // are used only for cost_code_method and the budgeted check, even for a job that
                // ends up blanked.
                var jobsUnfiltered = await this._dbOperations.GetAsync<Jobs>(j => j.company_no == this.UserInfo.CompanyNo && j.IsDeleted == false);

                var userRoleIdString = UserInfo.RoleID.ToString();
                var costCodesUnfiltered = await this._dbOperations.GetAsync<CostCodes>(o => o.company_no == this.UserInfo.CompanyNo && o.IsDeleted == false);
                var jobCostCodeFiltersUnfiltered = await this._dbOperations.GetAsync<JobCostCodeFilter>(o => o.RoleID == userRoleIdString && o.IsDeleted == false);

                CompanySetting companySettings = await this._settingsBusiness.GetCompanySettingsAsync();

                var jobNosHeader = materialHeaders.Select(o => o.JobNo);
                // Inventory job-material headers for the headers' jobs; their details supply item
                // descriptions. Details are loaded only when at least one such header exists.
                var inventoryHeaders = await this._dbOperations.GetAsync<InventoryJobMatHeader>(i => i.company_no == this.UserInfo.CompanyNo && jobNosHeader.Contains(i.job_no) && i.IsDeleted == false);
                List<InventoryJobMatDetail> inventoryDetails = new List<InventoryJobMatDetail>();
                if (inventoryHeaders.Any())
                {
                    var jobMatNos = inventoryHeaders.Select(o => o.inv_job_mat_no);
                    inventoryDetails = await this._dbOperations.GetAsync<InventoryJobMatDetail>(i => i.company_no == this.UserInfo.CompanyNo && jobMatNos.Contains(i.inv_job_mat_no) && jobNosHeader.Contains(i.job_no) && i.IsDeleted == false);
                }

                foreach (var material in materialHeaders)
                {
                    var jobTemp = jobs.FirstOrDefault(j => j.job_no == material.JobNo);
                    var jobFull = jobsUnfiltered.FirstOrDefault(j => j.job_no == material.JobNo);
                    var costCodesForTask = maintenanceBusiness.FilterCostCodes(costCodesUnfiltered, jobCostCodeFiltersUnfiltered, companySettings, jobFull?.cost_code_method, material.JobNo, material.ToPhaseNo);

                    // For budgeted jobs, the phase description switches to the budget-table
                    // version, and the cost code description does too when the code is allowed;
                    // otherwise the join's value stays. For other jobs, a disallowed code empties
                    // the description.
                    if (material.JobNo != null && FLBusinessHelper.IsJobBudgeted(jobFull))
                    {
                        material.phase_full_description = material.job_phase_full_description ?? "";
                        material.cost_code_full_description = (costCodesForTask.Contains(material.ToCostCodeNo) ? material.job_cost_code_full_description : material.cost_code_full_description ?? "");
                    }
                    else
                    {
                        material.cost_code_full_description = (costCodesForTask.Contains(material.ToCostCodeNo) ? material.cost_code_full_description ?? "" : "");
                    }

                    // This runs after the description choices, so those choices are made against
                    // the original cost code and job number.
                    material.ToCostCodeNo = costCodesForTask.FirstOrDefault(x => x == material.ToCostCodeNo) ?? "";
                    material.job_full_description = jobTemp != null ? material.job_full_description : "";
                    material.JobNo = jobTemp != null ? jobTemp.job_no : "";

                    foreach (var materialItem in material.MaterialItems)
                    {
                        // The first detail with the same item_no wins, searched across details for
                        // every header's job, not only this header's. When one matches, its
                        // description and 'item_id - description' replace the joined values.
                        var inventoryDetail = inventoryDetails.FirstOrDefault(i => i.item_no == materialItem.ItemNo);

                        materialItem.item_description = inventoryDetail != null ? inventoryDetail.description : materialItem.item_description;
                        materialItem.item_full_description = inventoryDetail != null ? inventoryDetail.item_id + " - " + inventoryDetail.description : materialItem.item_full_description;
                        materialItem.ItemNo = inventoryDetail != null ? inventoryDetail.item_no : materialItem.ItemNo;
                    }
                }
            }
        }
        /// <summary>
        /// Joins the messages with '; ' after the header ID and the trimmed job number; for
        /// example, messages A and B end in ':  A; B'. Aggregate throws on an empty message list.
        /// </summary>
        private string GetMaterialValidationExceptionMessage(MaterialHeader material, IEnumerable<string> errorMessages)
        {
            return "Could not create Material " + material.ID + " for Job " + material.JobNo.Trim() + ":  " + errorMessages.Aggregate((o, n) => o + "; " + n);
        }
        /// <summary>
        /// Access is granted only when role settings exist and IsMaterialEnabled is true; missing
        /// settings count as no access.
        /// </summary>
        private async Task<bool> HasAccess()
        {
            var roleSettings = await this._settingsBusiness.GetRoleSettingsAsync();
            return roleSettings?.IsMaterialEnabled ?? false;
        }

        #endregion
    }
}
