/*
 * Reads, saves, soft-deletes and submits the current user's equipment entries kept in a local
 * database, and each read, save, delete or submit first checks a role setting. Reads run one raw
 * SQL query that is scoped to the user's company, client and user name and joined to job,
 * equipment, phase and cost code lookup tables. The full read path then blanks jobs and cost codes
 * the user may not select. Saves validate against company settings before writing, and submitting
 * is done by soft-deleting rows with the submitted flag set.
 */
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Either construction path must set UserInfo and _settingsBusiness before any other call,
    /// because every query and access check reads them.
    /// </summary>
    public class EquipmentBusiness : CommonBusiness, IEquipmentBusiness
    {
        IServicesBusiness _servicesBusiness;
        Contracts.IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        ISettingsBusiness _settingsBusiness;

        /// <summary>
        /// Supplies CompanyRowID, ClientID, UserName, CompanyNo and RoleID, which scope the queries
        /// and filters below.
        /// </summary>
        private CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }


        /// <summary>
        /// Only Factory calls this, and Factory assigns every field itself.
        /// </summary>
        private EquipmentBusiness()
        {
        }

        /// <summary>
        /// The user record is read from userInformation once, here, so the instance keeps the
        /// UserInfo it had at construction.
        /// </summary>
        public EquipmentBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            _servicesBusiness = servicesBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;

            UserInfo = userInformation.UserInfo;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The order matters: UserInfo is fetched with the inherited _authModel credentials before
        /// SettingsBusiness.Factory, which needs that UserInfo.
        /// </summary>
        public static async Task<EquipmentBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new EquipmentBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);

            return toReturn;
        }

        /// <summary>
        /// Counts every non-deleted Equipment row with no user, company or submitted filter, and
        /// with no access check.
        /// </summary>
        public async Task<int> GetEquipmentCount()
        {
            return (await _dbOperations.GetAsync<Equipment>(x => x.IsDeleted == false)).Count;
        }

        /// <summary>
        /// Builds the SQL text with string.Format using placeholders {0} to {133}, so the argument
        /// list must stay in exactly the same order as the placeholders. Adding a column means
        /// renumbering every later placeholder and its arguments. Text values are embedded as
        /// quoted literals with single quotes doubled; for example, a user name O'Neil is written
        /// as 'O''Neil'. CompanyRowID is inserted unquoted.
        /// </summary>
        private string BuildEquipmentQuery(string id = null, string jobNo = null)
        {
            string equipmentTable = "Equipment";
            string casEquipmentTable = "CasEquipment";
            string jobsTable = "Jobs";
            string phasesTable = "Phases";
            string costCodesTable = "CostCodes";
            string jobBudgetPhaseCostCodesTable = "JobBudgetPhaseCostCode";

            string userName = UserInfo.UserName;
            if (userName.Contains("'"))
            {
                userName = userName.Replace("'", "''");
            }

            // The LEFT JOINs keep an equipment row even when its job, equipment, phase or cost
            // code lookup is missing. The JobBudgetPhaseCostCode join must match job, phase and
            // cost code all at once. When the job's cost_code_method equals
            // JOB_BUDGETED_COST_CODE_METHOD, the phase and cost code full descriptions are built
            // as "no - name" from the budget table; otherwise they come from the Phases and
            // CostCodes tables. The job_phase and job_cost_code descriptions are always built from
            // the budget table. The WHERE clause keeps only non-deleted rows for this company row,
            // client and user.
            var query = string.Format(@"
                SELECT DISTINCT {0}.{1},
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
                       {32}.{33} as {34},
                       {35}.{36} as {37},
	                   IfNull({38}.{39}, '') as {40},
	                   IfNull({41}.{42}, '') as {43},
                       {44}.{45} as {46},
	                   IfNull({47}.{48}, '') as {49},
                       IfNull({50}.{51}, '') as {52},
                       {53}.{54} as {55},	                                          
	                   (CASE WHEN {56}.{57} = '{58}' 
                              THEN trim({59}.{60}) || ' - ' || {61}.{62}           
                              ELSE {63}.{64} 
                              END) as {65},
						{66}.{67} as {68},						
						 (CASE WHEN {69}.{70} = '{71}' 
                              THEN trim({72}.{73}) || ' - ' || {74}.{75}
                              ELSE {76}.{77}                              
                              END) as {78},
						 (trim({79}.{80}) || ' - ' || {81}.{82}) as {83},
                         (trim({84}.{85}) || ' - ' || {86}.{87}) as {88}  
                FROM {89}  
                LEFT JOIN {90} ON {91}.{92} = {93}.{94}
                LEFT JOIN {95} ON {96}.{97} = {98}.{99}
                LEFT JOIN {100} ON {101}.{102} = {103}. {104}
                LEFT JOIN {105} ON {106}.{107} = {108}. {109}
                LEFT JOIN {110} ON {111}.{112} = {113}.{114}
                AND {115}.{116} = IfNull({117}.{118}, '         1')
                AND {119}.{120} = {121}.{122}
                WHERE {123}.{124} = {125} AND {126}.{127} = 0
                AND {128}.{129} = '{130}' AND {131}.{132} = '{133}'", equipmentTable, "ClientNo",
                equipmentTable, "UserNo",
                equipmentTable, "CompanyRowID",
                equipmentTable, "CreateDate",
                equipmentTable, "EquipmentDate",
                equipmentTable, "TimeIn",
                equipmentTable, "TimeOut",
                equipmentTable, "UnitType",
                equipmentTable, "Units",
                equipmentTable, "UpdateDate",
                equipmentTable, "IsSelected",
                equipmentTable, "IsSynced",
                equipmentTable, "IsSubmitted",
                equipmentTable, "IsValid",
                equipmentTable, "ID",
                equipmentTable, "IsDeleted",
                jobsTable, "cost_code_method", "CostCodeMethod",
                casEquipmentTable, "equipment_no", "EquipmentNo",
                casEquipmentTable, "description", "equipment_description",
                casEquipmentTable, "equipment_full_description", "equipment_full_description",
                jobsTable, "job_no", "JobNo",
                jobsTable, "description", "job_description",
                jobsTable, "job_full_description", "job_full_description",
                phasesTable, "phase_no", "PhaseNo",
                jobsTable, "cost_code_method", FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD,
                jobBudgetPhaseCostCodesTable, "phase_no",
                jobBudgetPhaseCostCodesTable, "PhaseName",
                phasesTable, "phase_full_description", "phase_full_description",
                costCodesTable, "cost_code_no", "CostCodeNo",
                jobsTable, "cost_code_method", FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD,
                jobBudgetPhaseCostCodesTable, "cost_code_no",
                jobBudgetPhaseCostCodesTable, "CostCodeName",
                costCodesTable, "cost_code_full_description", "cost_code_full_description",
                jobBudgetPhaseCostCodesTable, "phase_no",
                jobBudgetPhaseCostCodesTable, "PhaseName",
                "job_phase_full_description",
                jobBudgetPhaseCostCodesTable, "cost_code_no",
                jobBudgetPhaseCostCodesTable, "CostCodeName",
                "job_cost_code_full_description",

                equipmentTable,
                jobsTable,
                jobsTable, "job_no",
                equipmentTable, "JobNo",
                casEquipmentTable,
                casEquipmentTable, "equipment_no",
                equipmentTable, "EquipmentNo",
                phasesTable,
                phasesTable, "phase_no",
                equipmentTable, "PhaseNo",
                costCodesTable,
                costCodesTable, "cost_code_no",
                equipmentTable, "CostCodeNo",
                jobBudgetPhaseCostCodesTable,
                jobBudgetPhaseCostCodesTable, "job_no",
                equipmentTable, "JobNo",
                jobBudgetPhaseCostCodesTable, "phase_no",
                equipmentTable, "PhaseNo",
                jobBudgetPhaseCostCodesTable, "cost_code_no",
                equipmentTable, "CostCodeNo",


                equipmentTable, "CompanyRowID", UserInfo.CompanyRowID,
                equipmentTable, "IsDeleted",
                equipmentTable, "ClientNo", UserInfo.ClientID,
                equipmentTable, "UserNo", userName);


            // A null id or jobNo adds no filter, while an empty string still adds a filter that
            // compares against ''. Both are appended after the WHERE clause with AND.
            if (id != null)
            {
                query = query + " AND " + equipmentTable + ".ID = '" + id.Replace("'", "''") + "'";
            }

            if (jobNo != null)
            {
                query = query + " AND " + equipmentTable + ".JobNo = '" + jobNo.Replace("'", "''") + "'";
            }

            return query;
        }

        /// <summary>
        /// With listOnly true, the rows are returned exactly as the query produced them. Otherwise
        /// each row's job and cost code are cut back to what the user may select. Jobs from
        /// GetJobsAsync(true) decide whether the job is kept. All non-deleted company jobs supply
        /// the cost code method and the budgeted check, and FilterCostCodes supplies the allowed
        /// cost code numbers.
        /// </summary>
        private async Task<List<Equipment>> GetEquipmentAsync(bool listOnly, string id = null, string jobNo = null)
        {
            var query = BuildEquipmentQuery(id, jobNo);
            var updatedEquipment = await _dbOperations.QueryAsync<Equipment>(query);

            if (listOnly == false)
            {
                var maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
                var jobs = await maintenanceBusiness.GetJobsAsync(true);
                var updatedJobNos = updatedEquipment.Select(o => o.JobNo);
                // Narrows the jobs to those referenced by the returned rows; ToList materializes
                // the result before the loop rewrites JobNo.
                jobs = jobs.Where(o => updatedJobNos.Contains(o.job_no)).ToList();

                // Filtered only by company and IsDeleted, so the cost code method is still found
                // for jobs that GetJobsAsync(true) left out.
                var jobsUnfiltered = await _dbOperations.GetAsync<Jobs>(j => j.company_no == UserInfo.CompanyNo && j.IsDeleted == false);

                var userRoleIdString = UserInfo.RoleID.ToString();

                var costCodesUnfiltered = await _dbOperations.GetAsync<CostCodes>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
                var jobCostCodeFiltersUnfiltered = await _dbOperations.GetAsync<JobCostCodeFilter>(o => o.RoleID == userRoleIdString && o.IsDeleted == false);
                var companySettings = await _settingsBusiness.GetCompanySettingsAsync();

                foreach (var equipment in updatedEquipment)
                {
                    // A null job here means the row's job is not among those returned by
                    // GetJobsAsync(true); JobNo and the job description are then blanked at the
                    // end of the loop.
                    var job = jobs.FirstOrDefault(j => j.job_no == equipment.JobNo);
                    var jobUnfiltered = jobsUnfiltered.FirstOrDefault(j => j.job_no == equipment.JobNo);

                    // jobUnfiltered is null when the entry's job is missing from Jobs for the
                    // user's company, or is deleted there; no cost code method is passed then.
                    var costCodeNos = maintenanceBusiness.FilterCostCodes(costCodesUnfiltered, jobCostCodeFiltersUnfiltered, companySettings, jobUnfiltered?.cost_code_method, equipment.JobNo, equipment.PhaseNo);

                    // Budgeted job: the phase description always comes from the budget table, and
                    // the cost code description does too when the code is allowed. Example:
                    // CostCodeNo "100" in costCodeNos gives job_cost_code_full_description; "100"
                    // not in it keeps cost_code_full_description, or "" if that is null.
                    if (equipment.JobNo != null && jobUnfiltered != null && FLBusinessHelper.IsJobBudgeted(jobUnfiltered))
                    {
                        equipment.phase_full_description = equipment.job_phase_full_description ?? "";
                        equipment.cost_code_full_description = !costCodeNos.Contains(equipment.CostCodeNo) ? equipment.cost_code_full_description ?? "" : equipment.job_cost_code_full_description;
                    }
                    else
                    {
                        // For a job that is not budgeted, or has no job, a cost code that is not
                        // allowed gets an empty description.
                        equipment.cost_code_full_description = !costCodeNos.Contains(equipment.CostCodeNo) ? "" : equipment.cost_code_full_description ?? "";
                    }

                    // Need to set this now so we don't return a cost code that has come in but shouldn't be selectable.
                    equipment.CostCodeNo = costCodeNos.FirstOrDefault(x => x == equipment.CostCodeNo) ?? "";

                    // These two assignments must stay after FilterCostCodes and the budgeted
                    // check, which both still need the row's original JobNo.
                    equipment.job_full_description = job != null ? equipment.job_full_description : "";
                    equipment.JobNo = job != null ? job.job_no : "";
                }
            }
            return updatedEquipment;
        }

        /// <summary>
        /// Runs the full read with lookup filtering, for all of the user's rows.
        /// </summary>
        public async Task<List<Equipment>> GetEquipmentAsync()
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            return await GetEquipmentAsync(false);
        }

        /// <summary>
        /// Returns null when the id matches no row visible to this user, company and client.
        /// </summary>
        public async Task<Equipment> GetEquipmentByIdAsync(string id)
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            return (await GetEquipmentAsync(false, id)).FirstOrDefault();
        }

        /// <summary>
        /// Skips the lookup filtering, so JobNo and CostCodeNo come back as stored, even ones the
        /// user could no longer select.
        /// </summary>
        public async Task<List<Equipment>> GetEquipmentListAsync()
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            return await GetEquipmentAsync(true);
        }

        /// <summary>
        /// Runs the full read restricted to one job number; rows whose job is not selectable come
        /// back with JobNo set to "".
        /// </summary>
        public async Task<List<Equipment>> GetEquipmentByJobNoAsync(string jobNo)
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            return await GetEquipmentAsync(false, null, jobNo);
        }

        /// <summary>
        /// Returns invalid records in ErrorResult and saved ones in SuccessResult, so a single call
        /// can fill both. User and sync information is stamped on every record in the list before
        /// validation, so invalid records are changed in memory too. Only valid records are saved,
        /// and the recently used values are pushed only after the save completes.
        /// </summary>
        public async Task<MultiTransactionResult<Equipment>> SaveEquipment(List<Equipment> equipmentList, bool saveRecentlyUsedMaintenanceItems, string groupID = null)
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            var toReturn = new MultiTransactionResult<Equipment>();
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(equipmentList, UserInfo);

            var companySettings = await _settingsBusiness.GetCompanySettingsAsync();
            var validationResult = FLValidator.ValidateEquipment(equipmentList, companySettings);

            if (validationResult.InvalidRecords.Any())
            {
                toReturn.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            var validEquipments = validationResult.ValidRecords;

            if (validEquipments.Count > 0)
            {
                var saveResult = await _dbOperations.SaveAsync(validEquipments);
                toReturn.SuccessResult.AddRange(saveResult);
                if (saveRecentlyUsedMaintenanceItems)
                {
                    // Pushes each valid record's equipment, job, phase, cost code and unit type in
                    // order. A non-blank groupID is pushed once per record, not once per call.
                    foreach (var record in validEquipments)
                    {
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync("CasEquipment", record.EquipmentNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync("Jobs", record.JobNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync("Phases", record.PhaseNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync("CostCodes", record.CostCodeNo, UserInfo);
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync("UnitsOfMeasure", record.UnitType, UserInfo);
                        if (!string.IsNullOrWhiteSpace(groupID))
                        {
                            await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(EquipmentGroup), groupID, UserInfo);
                        }
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Soft-deletes: each found row gets IsDeleted set, an update time in UTC and IsSynced
        /// cleared, and all of them are written in one SaveAsync call. Blank ids and ids with no
        /// stored row are skipped without error. The method returns true whenever the access check
        /// passes, even if nothing was changed.
        /// </summary>
        public async Task<bool> DeleteEquipment(List<string> recordIds, bool submitted)
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            var items = new List<Equipment>();
            foreach (var i in recordIds)
            {
                if (!string.IsNullOrWhiteSpace(i))
                {
                    var item = await _dbOperations.GetAsync<Equipment>(i);
                    if (item != null)
                    {
                        item.IsDeleted = true;
                        if (submitted)
                        {
                            // When submitted is true, IsSubmitted is also set, so submitting a row
                            // is the same as deleting it with this flag.
                            item.IsSubmitted = true;
                        }
                        item.UpdateDate = DateTime.Now.ToUniversalTime();
                        item.IsSynced = false;

                        items.Add(item);
                    }
                }
            }

            if (items.Count > 0)
            {
                await _dbOperations.SaveAsync(items);
            }

            return true;
        }

        public async Task<bool> SubmitEquipment(List<string> ids)
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            // The count is checked before null and empty ids are removed, so a list of only blanks
            // still loads rows and then passes an empty list to DeleteEquipment.
            if (ids.Count > 0)
            {
                var maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);

                ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);

                // Rows that are already deleted are left out here, so submitting does not touch
                // them again.
                var equipment = await _dbOperations.GetAsync<Equipment>(i => ids.Contains(i.ID) && i.IsDeleted == false);
                var recordIdsToDelete = new List<string>();

                foreach (var i in equipment.ToList())
                {
                    if (i != null)
                    {
                        recordIdsToDelete.Add(i.ID);
                    }
                }

                // DeleteEquipment repeats the access check and loads each row again by ID before
                // marking it submitted.
                await DeleteEquipment(recordIdsToDelete, true);
            }

            return true;
        }

        /// <summary>
        /// Submits every row for this company row, user and client that is neither deleted nor
        /// submitted, and returns true when there are none.
        /// </summary>
        public async Task<bool> SubmitAllEquipment()
        {
            var hasAccess = await HasAccess();
            if (hasAccess == false)
            {
                throw new ForbiddenOperationException();
            }

            // Every Equipment row is loaded and the scope filter is applied in memory; the lazy
            // sequence is enumerated again for Any and for Select.
            var equipmentToSubmit = (await _dbOperations.GetAsync<Equipment>())
                                .Where(o => o.CompanyRowID == UserInfo.CompanyRowID &&
                                o.UserNo == UserInfo.UserName && o.ClientNo == UserInfo.ClientID &&
                                !o.IsDeleted && !o.IsSubmitted);

            if (equipmentToSubmit.Any())
            {
                return await SubmitEquipment(new List<string>(equipmentToSubmit.Select(i => { return i.ID; })));
            }
            return true;
        }

        /// <summary>
        /// Missing role settings, or a null IsEquipmentEnabled, count as no access.
        /// </summary>
        private async Task<bool> HasAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings?.IsEquipmentEnabled ?? false;
        }
    }
}
