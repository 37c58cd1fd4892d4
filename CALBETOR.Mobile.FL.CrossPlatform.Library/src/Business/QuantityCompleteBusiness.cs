/*
 * Manages the signed-in user's quantity-complete records in the local database: counting them,
 * reading them with job, phase, cost code and unit descriptions joined in, saving, soft-deleting
 * and submitting them. Every public method except the count first calls HasAccess, which reads
 * role settings, and throws ForbiddenOperationException when quantities are not enabled. Reads run
 * a raw SQL string scoped to the user's company row, client and user name, optionally narrowed by
 * id or job number. Unless only a list is wanted, job and cost code values that the user's role
 * filters hide are then blanked. Submitting is a soft delete that also flags records as submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class QuantityCompleteBusiness : CommonBusiness, IQuantityCompleteBusiness
    {
        /// <summary>
        /// Only Factory sets this; the injecting constructor leaves it unset, and the shown code
        /// uses it only inside Factory to load user info.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Supplies the company row id, client id, user name, company number and role id that scope
        /// every query and filter in this class.
        /// </summary>
        private User UserInfo { get; set; }

        /// <summary>
        /// Used only by Factory, which fills every field after construction.
        /// </summary>
        private QuantityCompleteBusiness()
        {
        }

        public QuantityCompleteBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The order of steps matters: the services business must exist before GetUserInfo is
        /// called with the base class's auth model values, and UserInfo must be loaded before
        /// SettingsBusiness.Factory, which takes it as an argument.
        /// </summary>
        public static async Task<QuantityCompleteBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new QuantityCompleteBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);
            return toReturn;
        }

        /// <summary>
        /// Counts every non-deleted row in the table, with no company, client or user scope and no
        /// access check, unlike the other public methods.
        /// </summary>
        public async Task<int> GetQuantityCompleteCount()
        {
            var quantityCompletes = await _dbOperations.GetAsync<QuantityComplete>(x => x.IsDeleted == false);
            return quantityCompletes.Count;
        }

        /// <summary>
        /// Builds one SELECT DISTINCT over the quantity table. It uses left joins, so a record
        /// still returns with null joined columns when its job, phase, unit or cost code has no
        /// match. When the job's cost code method equals the budgeted constant, the phase and cost
        /// code descriptions come from the job budget table as "number - name". Otherwise they come
        /// from the phase and cost code master tables. The budget join uses a fixed phase literal
        /// when the record has no phase.
        /// </summary>
        private string BuildQuantityCompleteQuery()
        {
            var quantityCompleteTable = "QuantityComplete";
            var jobsTable = "Jobs";
            var phasesTable = "Phases";
            var costCodesTable = "CostCodes";
            var jobBudgetTable = "JobBudgetPhaseCostCode";
            var unitsTable = "UnitsOfMeasure";
            // User name, client id and company row id are pasted into the SQL text rather than
            // bound as parameters. Only the user name is escaped: each single quote is doubled, so
            // a'b becomes a''b and stays inside its string literal.
            var userName = UserInfo.UserName;
            if (userName.Contains("'"))
                userName = userName.Replace("'", "''");
            return $@"
                SELECT DISTINCT {quantityCompleteTable}.{nameof(QuantityComplete.ClientNo)},
                       {quantityCompleteTable}.{nameof(QuantityComplete.UserNo)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.CompanyRowID)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.CreateDate)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.Note)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.QuantityDate)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.UpdateDate)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.Quantity)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.IsSelected)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.IsSynced)},
                       {quantityCompleteTable}.{nameof(QuantityComplete.IsSubmitted)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.IsValid)},
                       {quantityCompleteTable}.{nameof(QuantityComplete.ID)},
	                   {quantityCompleteTable}.{nameof(QuantityComplete.IsDeleted)},
                       {jobsTable}.job_no as {nameof(QuantityComplete.JobNo)},
                       {jobsTable}.cost_code_method as {nameof(QuantityComplete.CostCodeMethod)},
                       IfNull({jobsTable}.job_full_description, '') as {nameof(QuantityComplete.job_full_description)},
                       {unitsTable}.unit_no as {nameof(QuantityComplete.UnitNo)},
                       IfNull({unitsTable}.unit_of_measure_full_description, '') as {nameof(QuantityComplete.unit_of_measure_full_description)},
					   {phasesTable}.phase_no as {nameof(QuantityComplete.PhaseNo)},
	                   (CASE WHEN {jobsTable}.cost_code_method = '{FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD}' 
                              THEN trim({jobBudgetTable}.phase_no) || ' - ' || {jobBudgetTable}.PhaseName          
                              ELSE {phasesTable}.phase_full_description 
                              END) as {nameof(QuantityComplete.phase_full_description)},
						{costCodesTable}.cost_code_no as {nameof(QuantityComplete.CostCodeNo)},
						 (CASE WHEN {jobsTable}.cost_code_method = '{FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD}'
                              THEN trim({jobBudgetTable}.cost_code_no) || ' - ' || {jobBudgetTable}.CostCodeName
                              ELSE {costCodesTable}.cost_code_full_description                              
                              END) as {nameof(QuantityComplete.cost_code_full_description)},
					  (trim({jobBudgetTable}.phase_no) || ' - ' || {jobBudgetTable}.PhaseName) as {nameof(QuantityComplete.job_phase_full_description)},
                      (trim({jobBudgetTable}.cost_code_no) || ' - ' || {jobBudgetTable}.CostCodeName) as {nameof(QuantityComplete.job_cost_code_full_description)}
                FROM {quantityCompleteTable}  
                LEFT JOIN {jobsTable} ON {jobsTable}.job_no = {quantityCompleteTable}.{nameof(QuantityComplete.JobNo)}
                LEFT JOIN {phasesTable} ON {phasesTable}.phase_no = {quantityCompleteTable}.{nameof(QuantityComplete.PhaseNo)}
                LEFT JOIN {unitsTable} ON {unitsTable}.unit_no = {quantityCompleteTable}.{nameof(QuantityComplete.UnitNo)}
                LEFT JOIN {costCodesTable} ON {costCodesTable}.cost_code_no = {quantityCompleteTable}.{nameof(QuantityComplete.CostCodeNo)}
                LEFT JOIN {jobBudgetTable} ON {jobBudgetTable}.job_no = {quantityCompleteTable}.{nameof(QuantityComplete.JobNo)}
                AND {jobBudgetTable}.phase_no = IfNull({quantityCompleteTable}.{nameof(QuantityComplete.PhaseNo)}, '         1')
                AND {jobBudgetTable}.cost_code_no = {quantityCompleteTable}.{nameof(QuantityComplete.CostCodeNo)}
                WHERE {quantityCompleteTable}.{nameof(QuantityComplete.CompanyRowID)} = {UserInfo.CompanyRowID} AND {quantityCompleteTable}.{nameof(QuantityComplete.IsDeleted)} = 0
                AND {quantityCompleteTable}.{nameof(QuantityComplete.ClientNo)} = '{UserInfo.ClientID}' AND {quantityCompleteTable}.{nameof(QuantityComplete.UserNo)} = '{userName}'";
        }

        /// <summary>
        /// Appends optional id and job number conditions to the base query, doubling single quotes
        /// in each. When listOnly is true the key-blanking pass is skipped, so list results keep
        /// the raw job numbers, cost code numbers and descriptions from the join.
        /// </summary>
        private async Task<List<QuantityComplete>> GetQuantityCompleteAsync(bool listOnly, string id = null, string jobNo = null)
        {
            var quantityCompleteTable = "QuantityComplete";

            var query = BuildQuantityCompleteQuery();

            if (id != null)
                query = $"{query} AND {quantityCompleteTable}.ID = '{id.Replace("'", "''")}'";
            if (jobNo != null)
                query = $"{query} AND {quantityCompleteTable}.JobNo = '{jobNo.Replace("'", "''")}'";

            var updatedQuantityComplete = await _dbOperations.QueryAsync<QuantityComplete>(query);

            // Blanking changes the returned objects in place, so the caller receives the adjusted
            // values.
            if (!listOnly)
                await EmptyFilteredQuantityCompleteMaintenanceKeys(updatedQuantityComplete);

            return updatedQuantityComplete;
        }

        /// <summary>
        /// Loads the role-filtered job list, all non-deleted company jobs, company cost codes, the
        /// role's job cost code filters and company settings once, then adjusts each record. A
        /// record whose job is hidden by the role filter gets an empty JobNo and job description. A
        /// cost code outside the allowed set gets an empty CostCodeNo. The description rules depend
        /// on whether the job is budgeted.
        /// </summary>
        private async Task EmptyFilteredQuantityCompleteMaintenanceKeys(List<QuantityComplete> quantityCompletes)
        {
            MaintenanceBusiness maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
            var jobs = await maintenanceBusiness.GetJobsAsync(true, null, null);
            var updatedJobNos = quantityCompletes.Select(o => o.JobNo);
            // ToList evaluates the deferred job number projection now, before the loop below
            // overwrites JobNo on the same records.
            jobs = jobs.Where(o => updatedJobNos.Contains(o.job_no)).ToList();
            var jobsUnfiltered = await _dbOperations.GetAsync<Jobs>(j => j.company_no == UserInfo.CompanyNo && j.IsDeleted == false);

            // Job cost code filters store the role id as text, so the numeric role id is converted
            // once for the comparison.
            string userRoleIdString = UserInfo.RoleID.ToString();

            var costCodesUnfiltered = await _dbOperations.GetAsync<CostCodes>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
            var jobCostCodeFiltersUnfiltered =
                await
                    _dbOperations.GetAsync<JobCostCodeFilter>(
                        o => o.RoleID == userRoleIdString && o.IsDeleted == false);

            CompanySetting costCodesCompanySettings = await _settingsBusiness.GetCompanySettingsAsync();

            foreach (var qc in quantityCompletes)
            {
                // Looked up in the role-filtered list; null here means the user may not see this
                // job, which later blanks JobNo.
                Jobs job = jobs.FirstOrDefault(j => j.job_no == qc.JobNo);
                Jobs unfilteredJob = jobsUnfiltered.FirstOrDefault(j => j.job_no == qc.JobNo);

                // unfilteredJob comes from the unfiltered job list, so the cost code method is
                // still found when the role filter hides the job. If the job number matches no job
                // at all, unfilteredJob is null and no cost code method is passed.
                var filteredCostCodeNumbers = maintenanceBusiness.FilterCostCodes(costCodesUnfiltered, jobCostCodeFiltersUnfiltered, costCodesCompanySettings, unfilteredJob?.cost_code_method, qc.JobNo, qc.PhaseNo);

                // For a budgeted job, the phase description switches to the budget table's "number
                // - name" text. The cost code description uses the budget version only when the
                // code is allowed. When it is not allowed, the joined description is kept, with
                // null becoming an empty string.
                if (qc.JobNo != null && unfilteredJob != null && FLBusinessHelper.IsJobBudgeted(unfilteredJob))
                {
                    qc.phase_full_description = qc.job_phase_full_description ?? "";
                    qc.cost_code_full_description = (!filteredCostCodeNumbers.Contains(qc.CostCodeNo)) ? qc.cost_code_full_description ?? "" : qc.job_cost_code_full_description;
                }
                else
                {
                    // For a job that is not budgeted, or a record with no matching job, a cost
                    // code outside the allowed set loses its description entirely.
                    qc.cost_code_full_description = (!filteredCostCodeNumbers.Contains(qc.CostCodeNo)) ? "" : qc.cost_code_full_description ?? "";
                }

                // FirstOrDefault returns the same number when it is allowed and null otherwise,
                // which ?? turns into "". For example, with allowed codes {"10","20"}, "10" stays
                // "10" and "30" becomes "".
                qc.CostCodeNo = filteredCostCodeNumbers.FirstOrDefault(x => x == qc.CostCodeNo) ?? "";
                qc.job_full_description = (job == null) ? "" : qc.job_full_description;
                // Job fields are cleared last because the cost code filtering and the budgeted
                // check above still need the record's original job number.
                qc.JobNo = (job == null) ? "" : job.job_no;
            }
        }

        public async Task<List<QuantityComplete>> GetQuantityCompleteAsync()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetQuantityCompleteAsync(false);
        }

        /// <summary>
        /// Returns null when no row has this id within the user's company, client and user scope.
        /// </summary>
        public async Task<QuantityComplete> GetQuantityCompleteByIdAsync(string id)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            var quantityCompletes = await GetQuantityCompleteAsync(false, id);
            return quantityCompletes.FirstOrDefault();
        }

        /// <summary>
        /// Skips the key-blanking pass, so this is the cheaper read for list screens that need only
        /// the joined rows.
        /// </summary>
        public async Task<List<QuantityComplete>> GetQuantityCompleteListAsync()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetQuantityCompleteAsync(true);
        }

        public async Task<List<QuantityComplete>> GetQuantityCompleteByJobNoAsync(string jobNo)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            return await GetQuantityCompleteAsync(false, null, jobNo);
        }

        /// <summary>
        /// Stamps user and sync information on every incoming record before validation. Records
        /// that fail company-setting validation go into the error result, and valid ones are saved
        /// in one call. The success result holds what the save returns, not the input list.
        /// </summary>
        public async Task<MultiTransactionResult<QuantityComplete>> SaveQuantityComplete(List<QuantityComplete> quantityList,
            bool saveRecentlyUsedMaintenanceItems)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            var result = new MultiTransactionResult<QuantityComplete>();

            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(quantityList, UserInfo);

            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            var validationResult = FLValidator.ValidateQuantityCompletes(quantityList, companySettings);

            if (validationResult.InvalidRecords.Any())
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);

            var validQuantityCompletes = validationResult.ValidRecords;

            if (validQuantityCompletes.Count > 0)
            {
                var successfulQuantityCompletes = await _dbOperations.SaveAsync(validQuantityCompletes, false);
                result.SuccessResult.AddRange(successfulQuantityCompletes);

                if (saveRecentlyUsedMaintenanceItems)
                {
                    // For each valid record, pushes its job, phase, cost code and unit numbers as
                    // recently used items, keyed by the type name of each table, in that order,
                    // one awaited call at a time.
                    foreach (var record in validQuantityCompletes)
                    {
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(Jobs).Name, record.JobNo,
                            UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(Phases).Name, record.PhaseNo,
                            UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(CostCodes).Name, record.CostCodeNo,
                            UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(typeof(UnitsOfMeasure).Name, record.UnitNo,
                            UserInfo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Soft delete: records are marked, not removed. Blank or whitespace ids and ids with no
        /// stored record are skipped silently, and the method returns true in every case that does
        /// not throw.
        /// </summary>
        public async Task<bool> DeleteQuantityComplete(List<string> recordIds, bool submitted)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            List<QuantityComplete> items = new List<QuantityComplete>();

            foreach (var recordId in recordIds)
            {
                if (!string.IsNullOrWhiteSpace(recordId))
                {
                    // Taken per record in UTC, so records in one call can carry slightly different
                    // update times.
                    var deviceTimeStamp = DateTime.Now.ToUniversalTime();
                    var item = await _dbOperations.GetAsync<QuantityComplete>(recordId);
                    if (item != null)
                    {
                        item.IsDeleted = true;
                        if(submitted)
                        {
                            item.IsSubmitted = true;
                        }
                        item.UpdateDate = deviceTimeStamp;
                        // Marked unsynced so the changed deleted or submitted state is
                        // distinguishable from already-synced rows.
                        item.IsSynced = false;
                        items.Add(item);
                    }
                }
            }
            
            // All marked records are written in a single save, and only when at least one was
            // found.
            if (items.Count > 0)
                await _dbOperations.SaveAsync(items, false);

            return true;
        }

        /// <summary>
        /// An empty id list returns true without touching the database. Otherwise null and empty
        /// ids are removed, only non-deleted stored records among the ids are kept, and those are
        /// soft-deleted with the submitted flag set.
        /// </summary>
        public async Task<bool> SubmitQuantityComplete(List<string> ids)
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            if (ids.Count > 0)
            {
                MaintenanceBusiness maintenanceBusiness =  await MaintenanceBusiness.Factory(_dbOperations);
                List<string> recordIdsToDelete = new List<string>();
                ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);
                foreach (var recordToDelete in (await _dbOperations.GetAsync<QuantityComplete>(i => ids.Contains(i.ID) && i.IsDeleted == false)).ToList())
                {
                    if (recordToDelete != null)
                    {
                        recordIdsToDelete.Add(recordToDelete.ID);
                    }
                }

                // Passes through the same access check again inside DeleteQuantityComplete before
                // marking the records.
                await DeleteQuantityComplete(recordIdsToDelete, true);
            }

            return true;
        }

        /// <summary>
        /// Loads every quantity row, then keeps those in the user's company row, user name and
        /// client that are neither deleted nor submitted, and submits them by id. When none match
        /// it returns true without saving anything.
        /// </summary>
        public async Task<bool> SubmitAllQuantityComplete()
        {
            if (!await HasAccess())
                throw new ForbiddenOperationException();

            var quantityCompletes = (await _dbOperations.GetAsync<QuantityComplete>())
                .Where(
                    o =>
                        o.CompanyRowID == UserInfo.CompanyRowID && o.UserNo == UserInfo.UserName &&
                        o.ClientNo == UserInfo.ClientID && !o.IsDeleted && !o.IsSubmitted);

            // The filter is a deferred query over the loaded rows, so Any and Select each run it
            // over the in-memory results.
            return (quantityCompletes.Any())
                ? await SubmitQuantityComplete(new List<string>(quantityCompletes.Select(i => i.ID)))
                : true;
        }

        /// <summary>
        /// Missing role settings count as no access, because null falls through to false.
        /// </summary>
        private async Task<bool> HasAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings?.IsQuantityEnabled ?? false;
        }
    }
}
