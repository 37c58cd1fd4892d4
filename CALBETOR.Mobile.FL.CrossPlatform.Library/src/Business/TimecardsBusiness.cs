/*
 * Keeps the signed-in user's timecards and expense records in the local database and handles
 * counting, reading, saving, clocking in and out, soft-deleting and submitting them. Reads build
 * one SQL string scoped to the user's client, company and user name. That query joins maintenance
 * tables for descriptions; the rows are then filtered in memory, linked to location rows and,
 * unless only a list is wanted, stripped of job and cost code keys the role may not use. Writes
 * stamp user and sync data, validate, fill default dates and group transaction numbers, save, then
 * store geotags and recently used items. Submitting either soft-deletes a record as submitted or,
 * when an approval group claims it, flags it for approval and saves it. Most public entry points
 * first check role settings and throw ForbiddenOperationException when access is missing.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

using static CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators.FLValidator;
using System.ComponentModel.DataAnnotations;
using FluentValidation.Results;
using TimecardLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardLocation;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Every query and every stamped record depends on UserInfo, so an instance serves one user.
    /// Database access goes through _dbOperations, which is inherited from CommonBusiness and set
    /// by both construction paths.
    /// </summary>
    public class TimecardsBusiness : CommonBusiness, ITimecardsBusiness
    {
        /// <summary>
        /// Only Factory sets this, using it to load UserInfo; the public constructor leaves it
        /// null.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        private ISettingsBusiness _settingsBusiness;
        private IEmployeeGroupsBusiness _employeeGroupsBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        private ITimecardLocationBusiness _timecardLocationBusiness;

        /// <summary>
        /// This supplies ClientID, CompanyRowID, UserName, CompanyNo, RoleID and ClientRowID, which
        /// scope the SQL and LINQ filters below, and it is passed to the location and recently-used
        /// services.
        /// </summary>
        private User UserInfo { get; set; }

        /// <summary>
        /// Only Factory calls this, filling every field through an object initializer.
        /// </summary>
        private TimecardsBusiness() { }

        /// <summary>
        /// The constructor reads userInformation.UserInfo once and keeps that reference. If a
        /// different User is later assigned on the IUserInformation object, this instance does not
        /// see it.
        /// </summary>
        public TimecardsBusiness(IDBOperations dbObj, IUserInformation userInformation, ISettingsBusiness settingsBusiness, IEmployeeGroupsBusiness employeeGroupsBusiness,
                                 IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ITimecardLocationBusiness timecardLocationBusiness)
        {
            _dbOperations = dbObj;
            this.UserInfo = userInformation.UserInfo;
            _settingsBusiness = settingsBusiness;
            _employeeGroupsBusiness = employeeGroupsBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _timecardLocationBusiness = timecardLocationBusiness;
        }

        /// <summary>
        /// Builds a working instance from the database handle alone. Settings, employee groups and
        /// timecard locations come from async factories, which is why this method is async. The
        /// user record is fetched last, using the UserID and AccessToken from the inherited
        /// _authModel, so that model must already be populated.
        /// </summary>
        public static async Task<TimecardsBusiness> Factory(IDBOperations dbObj)
        {
            // Object initializer members are evaluated in order, so the three awaited factories
            // run one after another against the same dbObj.
            var toReturn = new TimecardsBusiness()
            {
                _dbOperations = dbObj,
                _servicesBusiness = new ServicesBusiness(dbObj),
                _settingsBusiness = await SettingsBusiness.Factory(dbObj),
                _employeeGroupsBusiness = await EmployeeGroupsBusiness.Factory(dbObj),
                _recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj),
                _timecardLocationBusiness = await TimecardLocationBusiness.Factory(dbObj)
            };
            // This has to follow the initializer because it calls _servicesBusiness, which the
            // initializer sets.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            return toReturn;
        }

        #region Count Start
        /// <summary>
        /// Counts only plain timecards that are finished or have no times, matching the rows the
        /// full list reads return.
        /// </summary>
        public async Task<int> GetTimecardsCountAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            // Passing false adds the TimecardType.Timecard filter instead of the Expense one.
            string query = CreateCountQuery(false);

            return await _dbOperations.ExecuteScalarAsync(query);
        }

        /// <summary>
        /// Passing true counts expense records under the same user, deleted, approval and time
        /// rules as the timecard count.
        /// </summary>
        public async Task<int> GetExpenseCountAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            string query = CreateCountQuery(true);

            return await _dbOperations.ExecuteScalarAsync(query);
        }


        /// <summary>
        /// Produces a COUNT(*) over Timecard for the current client, company and user. It excludes
        /// deleted rows and approval rows. A row is kept only when both StartTime and StopTime are
        /// NULL or both are greater than DateTime.MinValue.Ticks, which is 0. A clocked-in row,
        /// with StartTime set and StopTime NULL, fails both branches and is not counted.
        /// </summary>
        private string CreateCountQuery(bool isExpense)
        {
            string table = nameof(Timecard);
            var username = UserInfo.UserName;

            // A name such as O'Neil becomes O''Neil, so the single quote stays inside the SQL
            // string literal.
            if (username.Contains("'"))
            {
                username = username.Replace("'", "''");
            }

            // Each pair of placeholders is a table qualifier and a column name, filled from nameof
            // so the columns follow the Timecard property names.
            string queryTemplate = @"
                SELECT COUNT(*)
                FROM {0}
                WHERE {1}.{2} = 0 AND
                    {3}.{4} = 0 AND
                    {5}.{6} = '{7}' AND 
                    {8}.{9} = {10} AND
                    {11}.{12} = '{13}' AND
                    (({14}.{15} IS NULL AND {16}.{17} IS NULL) OR 
                    ({18}.{19} > '{20}' AND {21}.{22} > '{23}' ))";

            // Arguments must stay in placeholder order; for example {1}.{2} becomes
            // Timecard.IsDeleted and {7} becomes the quoted ClientID.
            var query = string.Format(queryTemplate, table,
                                                        table, nameof(Timecard.IsDeleted),
                                                        table, nameof(Timecard.IsApproval),
                                                        table, nameof(Timecard.ClientNo), UserInfo.ClientID,
                                                        table, nameof(Timecard.CompanyRowID), UserInfo.CompanyRowID,
                                                        table, nameof(Timecard.UserNo), username,
                                                        table, nameof(Timecard.StartTime), table, nameof(Timecard.StopTime),
                                                        table, nameof(Timecard.StartTime), DateTime.MinValue.Ticks,
                                                        table, nameof(Timecard.StopTime), DateTime.MinValue.Ticks);
            // The type filter is appended after the closing parenthesis of the time condition, so
            // it applies to both time branches.
            if (isExpense)
            {
                query += $" AND {table}.{nameof(Timecard.TimecardType)} = {(int)TimecardType.Expense}";
            }
            else
            {
                query += $" AND {table}.{nameof(Timecard.TimecardType)} = {(int)TimecardType.Timecard}";
            }
            
            return query;
        }

        #endregion Count End

        /// <summary>
        /// Builds the SELECT behind every timecard read. Timecard columns are selected directly.
        /// Maintenance keys and descriptions come from LEFT JOINs and are aliased to Timecard
        /// property names so QueryAsync&lt;Timecard&gt; maps them. For jobs whose cost_code_method
        /// equals JOB_BUDGETED_COST_CODE_METHOD, phase and cost code descriptions are built from
        /// JobBudgetPhaseCostCode as "trimmed number - name"; for other jobs they come from Phases
        /// and CostCodes.
        /// </summary>
        private string BuildTimecardsQuery(string id, string jobNo, bool isApproval, bool includeRejections, bool isExpense)
        {
            // Table names are literal strings here, while column names come from nameof on the
            // mapped types.
            string timecardTable = "Timecard";
            string earnCodesTable = "EarnCodes";
            string employeesTable = "Employees";
            string equipmentTable = "CasEquipment";
            string tradesTable = "Trades";
            string shiftsTable = "Shifts";
            string jobsTable = "Jobs";
            string phasesTable = "Phases";
            string jobBudgetPhaseCostCodeTable = "JobBudgetPhaseCostCode";
            string costCodesTable = "CostCodes";

            // Escapes the user name the same way the count query does before it is quoted into the
            // WHERE clause.
            var username = UserInfo.UserName;
            
            if(username.Contains("'"))
            {
                username = username.Replace("'", "''");
            }

            // JobNo, EmployeeNo, EquipmentNo, TradeNo, ShiftNo, PhaseNo, EarnTypeNo and CostCodeNo
            // are read from the joined tables, not from Timecard. A timecard whose maintenance row
            // is missing comes back with that key null. IfNull turns missing descriptions into
            // empty strings. The budget join matches on job, phase and cost code, and uses a fixed
            // literal when the timecard's PhaseNo is NULL.
            string query = string.Format(@"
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
                       {32}.{33},
                       {34}.{35},
                       {36}.{37},
                       {38}.{39},
                       {40}.{41},
                       {42}.{43},
                       {44}.{45},
                       {46}.{47},
                       {48}.{49},
                       {50}.{51},
                       {52}.{53},
                       {54}.{55},
                       {56}.{57},
                       {58}.{59},
                       {60}.{61},
                       {62}.{63},
                       {64}.{65},
                       {66}.{67},
                       {68}.{69},
                       {70}.{71},
                       {72}.{73},
                       {74}.{75},
                       {76}.{77},
                       {78}.{79},
                       {80}.{81},
                       {82}.{83},
                       {84}.{85},
                       {86}.{87},
                       {88}.{89},
                       {90}.{91},
                       {92}.{93},
                       {94}.{95},
                       {96}.{97},
                       {98}.{99},
                       {100}.{101},
                       {102}.{103},
                       {104}.{105},
                       {106}.{107},
                       {108}.{109},
                       {110}.{111},
                       {112}.{113},
                       {114}.{115},
                       {116}.{117},
                       {118}.{119} as {120}, 
                       {121}.{122} as {123},
                       IfNull({124}.{125}, '') as {126}, 
                       {127}.{128} as {129},
                       {130}.{131} as {132},
                       IfNull({133}.{134}, '') as {135},
                       {136}.{137} as {138},
                       IfNull({139}.{140}, '') as {141},
                       {142}.{143} as {144},
                       IfNull({145}.{146}, '') as {147},
                       {148}.{149} as {150},
                       IfNull({151}.{152}, '') as {153},
                       {154}.{155} as {156},
                       IfNull({157}.{158}, '') as {159},
                       {160}.{161} as {162},                                          
					    (CASE WHEN {163}.{164} = '{165}' 
                              THEN trim({166}.{167}) || ' - ' || {168}.{169}            
                              ELSE {170}.{171} 
                              END) as {172},
						{173}.{174} as {175},						
						 (CASE WHEN {176}.{177} = '{178}' 
                              THEN trim({179}.{180}) || ' - ' || {181}.{182}
                              ELSE {183}.{184}                              
                              END) as {185},
					  (trim({186}.{187}) || ' - ' || {188}.{189}) as {190},
                      (trim({191}.{192}) || ' - ' || {193}.{194}) as {195}              
                FROM {196} 
                LEFT JOIN {197} ON {198}.{199} = {200}.{201}
                LEFT JOIN {202} ON {203}.{204} = {205}.{206}
                LEFT JOIN {207} ON {208}.{209} = {210}.{211}
                LEFT JOIN {212} ON {213}.{214} = {215}.{216}
                LEFT JOIN {217} ON {218}.{219} = {220}.{221}
                LEFT JOIN {222} ON {223}.{224} = {225}.{226}
                LEFT JOIN {227} ON {228}.{229} = {230}.{231}
                LEFT JOIN {232} ON {233}.{234} = {235}.{236}
                AND {237}.{238} = IfNull({239}.{240}, '         1')
                AND {241}.{242} = {243}.{244}
                LEFT JOIN {245} ON {246}.{247} = {248}.{249}
                WHERE {250}.{251} = {252} AND {253}.{254} = 0 
                AND {255}.{256} = '{257}' AND {258}.{259} = '{260}'",
                timecardTable, nameof(Timecard.ClientNo), timecardTable, nameof(Timecard.UserNo), timecardTable, nameof(Timecard.CompanyRowID),
                timecardTable, nameof(Timecard.StartTime), timecardTable, nameof(Timecard.StopTime), timecardTable, nameof(Timecard.TimecardDate),
                timecardTable, nameof(Timecard.Amount), timecardTable, nameof(Timecard.TimecardTime), timecardTable, nameof(Timecard.CreateDate),
                timecardTable, nameof(Timecard.UpdateDate), timecardTable, nameof(Timecard.Format), timecardTable, nameof(Timecard.JCQuantity),
                timecardTable, nameof(Timecard.Hours), timecardTable, nameof(Timecard.TCDescription), timecardTable, nameof(Timecard.EndDate),
                timecardTable, nameof(Timecard.TransactionNo), timecardTable, nameof(Timecard.GroupID), timecardTable, nameof(Timecard.IsRejection),
                timecardTable, nameof(Timecard.IsSelected), timecardTable, nameof(Timecard.IsSynced), timecardTable, nameof(Timecard.IsSubmitted),
                timecardTable, nameof(Timecard.IsValid), timecardTable, nameof(Timecard.ID), timecardTable,
                nameof(Timecard.RecordID), timecardTable, nameof(Timecard.IsDeleted), timecardTable, nameof(Timecard.ApprovalGroupID),
                timecardTable, nameof(Timecard.AmountFlag), timecardTable, nameof(Timecard.CostCodeFlag), timecardTable, nameof(Timecard.EarnTypeFlag),
                timecardTable, nameof(Timecard.EditNote), timecardTable, nameof(Timecard.EmployeeFlag), timecardTable, nameof(Timecard.EquipmentFlag),
                timecardTable, nameof(Timecard.GroupFlag), timecardTable, nameof(Timecard.HoursFlag), timecardTable, nameof(Timecard.IsApproval),
                timecardTable, nameof(Timecard.IsRecordFlagged), timecardTable, nameof(Timecard.JCQuantityFlag), timecardTable, nameof(Timecard.JobFlag),
                timecardTable, nameof(Timecard.PhaseFlag), timecardTable, nameof(Timecard.RejectedByUser), timecardTable, nameof(Timecard.ShiftFlag),
                timecardTable, nameof(Timecard.StartTimeFlag), timecardTable, nameof(Timecard.StopTimeFlag), timecardTable, nameof(Timecard.TCDescriptionFlag),
                timecardTable, nameof(Timecard.TimecardDateFlag), timecardTable, nameof(Timecard.TimecardTimeFlag), timecardTable, nameof(Timecard.TimecardVersionGUID),
                timecardTable, nameof(Timecard.TradeFlag), timecardTable, nameof(Timecard.ExpenseCategoryID), timecardTable, nameof(Timecard.ExpensePaymentTypeID), 
                timecardTable, nameof(Timecard.StartOdometer), timecardTable, nameof(Timecard.EndOdometer), timecardTable, nameof(Timecard.RateQuantity),
                timecardTable, nameof(Timecard.ExpenseCategoryFlag), timecardTable, nameof(Timecard.ExpensePaymentTypeFlag), timecardTable, nameof(Timecard.StartOdometerFlag),
                timecardTable, nameof(Timecard.EndOdometerFlag), timecardTable, nameof(Timecard.RateQuantityFlag), timecardTable, nameof(Timecard.TimecardType),
                jobsTable, nameof(Jobs.job_no), nameof(Timecard.JobNo), jobsTable, nameof(Jobs.cost_code_method), nameof(Timecard.CostCodeMethod), jobsTable, nameof(Jobs.job_full_description),
                nameof(Timecard.job_full_description), earnCodesTable, nameof(EarnCodes.earn_type_no), nameof(Timecard.EarnTypeNo), earnCodesTable, nameof(EarnCodes.earn_type_flag),
                nameof(Timecard.earn_type_flag),
                earnCodesTable, nameof(EarnCodes.earn_code_full_description), nameof(Timecard.earn_code_full_description), employeesTable, nameof(Employees.employee_no),
                nameof(Timecard.EmployeeNo), employeesTable, nameof(Employees.employee_full_description), nameof(Timecard.employee_full_description), equipmentTable, nameof(CasEquipment.equipment_no),
                nameof(Timecard.EquipmentNo), equipmentTable, nameof(Equipment.equipment_full_description), nameof(Timecard.equipment_full_description), tradesTable, nameof(Trades.trade_no),
                nameof(Timecard.TradeNo), tradesTable, nameof(Trades.trade_full_description), nameof(Timecard.trade_full_description), shiftsTable, nameof(Shifts.shift_no),
                nameof(Timecard.ShiftNo), shiftsTable, nameof(Shifts.shift_full_description), nameof(Timecard.shift_full_description), phasesTable, nameof(Phases.phase_no),
                nameof(Timecard.PhaseNo), jobsTable, nameof(Jobs.cost_code_method), FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD, jobBudgetPhaseCostCodeTable, nameof(Phases.phase_no),
                jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.PhaseName), phasesTable, nameof(Phases.phase_full_description), nameof(Timecard.phase_full_description),
                costCodesTable, nameof(CostCodes.cost_code_no), nameof(Timecard.CostCodeNo), jobsTable, nameof(Jobs.cost_code_method), FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD, jobBudgetPhaseCostCodeTable,
                nameof(CostCodes.cost_code_no), jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.CostCodeName), costCodesTable, nameof(CostCodes.cost_code_full_description),
                nameof(Timecard.cost_code_full_description), jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.phase_no), jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.PhaseName), "job_phase_full_description",
                jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.cost_code_no), jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.CostCodeName), "job_cost_code_full_description", 
                timecardTable, jobsTable, jobsTable, nameof(Jobs.job_no), timecardTable, nameof(Timecard.JobNo), earnCodesTable, earnCodesTable, nameof(EarnCodes.earn_type_no), timecardTable, nameof(Timecard.EarnTypeNo),
                employeesTable, employeesTable, nameof(Employees.employee_no), timecardTable, nameof(Timecard.EmployeeNo), equipmentTable, equipmentTable, nameof(CasEquipment.equipment_no), timecardTable, nameof(Timecard.EquipmentNo),
                tradesTable, tradesTable, nameof(Trades.trade_no), timecardTable, nameof(Timecard.TradeNo), shiftsTable, shiftsTable, nameof(Shifts.shift_no), timecardTable, nameof(Timecard.ShiftNo), phasesTable, phasesTable,
                nameof(Phases.phase_no), timecardTable, nameof(Timecard.PhaseNo), jobBudgetPhaseCostCodeTable, jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.job_no), timecardTable, nameof(Timecard.JobNo),
                jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.phase_no), timecardTable, nameof(Timecard.PhaseNo), jobBudgetPhaseCostCodeTable, nameof(JobBudgetPhaseCostCode.cost_code_no), timecardTable, nameof(Timecard.CostCodeNo),
                costCodesTable, costCodesTable, nameof(CostCodes.cost_code_no), timecardTable, nameof(Timecard.CostCodeNo),
                timecardTable, nameof(Timecard.CompanyRowID), UserInfo.CompanyRowID, timecardTable, nameof(Timecard.IsDeleted), timecardTable, nameof(Timecard.ClientNo), UserInfo.ClientID, timecardTable, nameof(Timecard.UserNo), username);
            // Approval and non-approval records never mix in one read; isApproval picks exactly
            // one side.
            if (!isApproval)
            {
                query += $" AND {timecardTable}.{nameof(Timecard.IsApproval)} = 0";
            }
            else
            {
                query += $" AND {timecardTable}.{nameof(Timecard.IsApproval)} = 1";
            }

            // Rejected records are dropped unless the caller asks for them, as the approval reads
            // may.
            if (!includeRejections)
            {
                query += $" AND {timecardTable}.{nameof(Timecard.IsRejection)} = 0";
            }

            // The id is quoted and has its single quotes doubled before it is appended.
            if (id != null)
            {
                query += $" AND {timecardTable}.{nameof(Timecard.ID)} = '{id.Replace("'", "''")}'";
            }

            // The job filter compares the stored Timecard.JobNo, not the joined Jobs.job_no that
            // is mapped to the JobNo property.
            if (jobNo != null)
            {
                query += $" AND {timecardTable}.{nameof(Timecard.JobNo)} = '{jobNo.Replace("'", "''")}'";
            }
            
            // Every read is limited to one TimecardType, so plain timecards and expense records
            // are always read separately.
            if (!isExpense)
            {
                query += $" AND {timecardTable}.{nameof(Timecard.TimecardType)} = {(int)TimecardType.Timecard}";
            }
            else
            {                
                query += $" AND {timecardTable}.{nameof(Timecard.TimecardType)} = {(int)TimecardType.Expense}";
            }
            return query;
        }

        /// <summary>
        /// Shared read path. It runs the SQL, applies the optional in-memory predicate, and
        /// attaches each record's location. It then blanks maintenance keys the role may not use,
        /// unless listOnly is set. A null predicate keeps every row the SQL returns, including
        /// clocked-in ones.
        /// </summary>
        private async Task<List<Timecard>> GetTimecardsAsync(Func<Timecard, bool> predicate, bool listOnly, IEnumerable<Employees> employees = null, string id = null,
            string jobNo = null, bool isApproval = false, bool includeRejections = false, bool isExpense = false)
        {
            var query = BuildTimecardsQuery(id, jobNo, isApproval, includeRejections, isExpense);
            var timecards = await _dbOperations.QueryAsync<Timecard>(query);

            if (predicate != null)
            {
                // The predicate runs in memory, after the SQL, so rows it rejects were still
                // loaded.
                timecards = timecards.Where(predicate).ToList();
            }

            // Add timecard location records
            var timecardLocations = await _dbOperations.GetAsync<TimecardLocation>();
            // Every TimecardLocation row is loaded once per call. Matching compares the record
            // GUID's string form to ID case-insensitively, so an upper-case ID still matches. When
            // several locations share a record, the first one wins; when none match, the location
            // is null.
            timecards.ForEach(t => t.TimecardLocation = timecardLocations.FirstOrDefault(x => x.TimecardRecordID.ToString().Equals(t.ID, StringComparison.OrdinalIgnoreCase)));

            // Runs after the location step so that both full and list-only reads return records
            // with locations attached.
            await EmptyFilteredTimecardMaintenanceKeys(timecards, employees, listOnly);

            return timecards;
        }

        /// <summary>
        /// For full reads, each timecard's JobNo, CostCodeNo and related descriptions are checked
        /// against what the user's role may see. Job visibility comes from
        /// MaintenanceBusiness.GetJobsAsync, and cost code visibility comes from FilterCostCodes
        /// with the role's JobCostCodeFilter rows. Keys that fail these checks are replaced with
        /// empty strings on the in-memory objects only; nothing is saved.
        /// </summary>
        private async Task EmptyFilteredTimecardMaintenanceKeys(List<Timecard> timecards, IEnumerable<Employees> employees, bool listOnly)
        {
            if (!listOnly)
            {
                var maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
                // These are the jobs the maintenance layer exposes. A timecard whose job is absent
                // here has its JobNo and job description blanked below.
                var jobs = await maintenanceBusiness.GetJobsAsync(true, null, null);
                var updatedJobNos = timecards.Select(o => o.JobNo);
                // ToList runs the filter now, before the loop below changes JobNo on the timecards
                // that updatedJobNos reads from.
                jobs = jobs.Where(o => updatedJobNos.Contains(o.job_no)).ToList();
                // The unfiltered company jobs supply cost_code_method and the budgeted check even
                // for jobs hidden from the filtered list.
                var jobsUnfiltered = await _dbOperations.GetAsync<Jobs>(j => j.company_no == UserInfo.CompanyNo && j.IsDeleted == false);

                // JobCostCodeFilter stores RoleID as a string, so the numeric role is compared in
                // string form.
                string userRoleIdString = UserInfo.RoleID.ToString();
                var costCodesUnfiltered = await _dbOperations.GetAsync<CostCodes>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false);
                var jobCostCodeFiltersUnfiltered = await _dbOperations.GetAsync<JobCostCodeFilter>(o => o.RoleID == userRoleIdString && o.IsDeleted == false);

                CompanySetting settingsCompany = await _settingsBusiness.GetCompanySettingsAsync();

                foreach (var timecard in timecards)
                {
                    Jobs tc_job = jobs.FirstOrDefault(j => j.job_no == timecard.JobNo);
                    var unfiltered_tc_job = jobsUnfiltered.FirstOrDefault(j => j.job_no == timecard.JobNo);
                    // Allowed cost codes are worked out per timecard, because they depend on that
                    // timecard's job, phase and the job's cost code method.
                    var filteredCostCodes = maintenanceBusiness.FilterCostCodes(costCodesUnfiltered, jobCostCodeFiltersUnfiltered, settingsCompany, unfiltered_tc_job?.cost_code_method, timecard.JobNo, timecard.PhaseNo);

                    // Budgeted jobs keep the budget-table phase description and, for allowed cost
                    // codes, the budget-table cost code description; other jobs keep the generic
                    // description only for allowed cost codes. For example, on a non-budgeted job
                    // with allowed codes {"10","30"}, a timecard with code "20" gets an empty
                    // description and, just below, an empty CostCodeNo.
                    if (timecard.JobNo != null && FLBusinessHelper.IsJobBudgeted(unfiltered_tc_job))
                    {
                        timecard.phase_full_description = (timecard.job_phase_full_description ?? "");
                        timecard.cost_code_full_description = (!filteredCostCodes.Contains(timecard.CostCodeNo) ? timecard.cost_code_full_description : timecard.job_cost_code_full_description) ?? "";
                    }
                    else
                    {
                        timecard.cost_code_full_description = (!filteredCostCodes.Contains(timecard.CostCodeNo) ? "" : timecard.cost_code_full_description) ?? "";
                    }
                    
                    // FirstOrDefault returns the timecard's own code when it is in the allowed
                    // list and null otherwise, and null becomes "".
                    timecard.CostCodeNo = filteredCostCodes.FirstOrDefault(x => x == timecard.CostCodeNo) ?? "";

                    // Both assignments depend on tc_job, and the job description is set before
                    // JobNo is overwritten, so a hidden job ends with an empty number and an empty
                    // description.
                    timecard.job_full_description = (tc_job != null ? timecard.job_full_description : "");
                    timecard.JobNo = (tc_job != null ? tc_job.job_no : "");                    
                }
            }
        }

        /// <summary>
        /// Adds the access check and the "finished or untimed" predicate. That predicate keeps rows
        /// where both times are null or both are after DateTime.MinValue, so a clocked-in row, with
        /// StartTime set and StopTime null, is left out.
        /// </summary>
        private async Task<List<Timecard>> GetTimecardsAsync(bool listOnly, bool isApproval = false, bool includeRejections = false, bool isExpense = false)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(o => (o.StartTime == null && o.StopTime == null) || (o.StartTime > DateTime.MinValue && o.StopTime > DateTime.MinValue), listOnly,
                isApproval: isApproval, includeRejections: includeRejections, isExpense: isExpense);
        }

        /// <summary>
        /// Full, non-list read of the user's plain timecards, excluding approval, rejected and
        /// clocked-in records.
        /// </summary>
        public async Task<List<Timecard>> GetTimecardsAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(false, false, false);
        }

        /// <summary>
        /// The same full read as GetTimecardsAsync, limited to TimecardType.Expense.
        /// </summary>
        public async Task<List<Timecard>> GetExpenseTimecardsAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(false, false, false, true);
        }

        /// <summary>
        /// Reads the approval records. Rejected ones are included only when asked for.
        /// </summary>
        public async Task<List<Timecard>> GetApprovalTimecardsAsync(bool includeRejections = false)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(false, true, includeRejections, false);
        }

        /// <summary>
        /// Expense version of the approval read, with the same rejection switch.
        /// </summary>
        public async Task<List<Timecard>> GetExpenseApprovalTimecardsAsync(bool includeRejections = false)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(false, true, includeRejections, true);
        }

        /// <summary>
        /// The list-only flag skips the maintenance-key blanking, so JobNo and CostCodeNo stay as
        /// the query mapped them.
        /// </summary>
        public async Task<List<Timecard>> GetTimecardsListAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(true, false, false);
        }

        /// <summary>
        /// A null predicate means clocked-in records are found too. Approval records are not,
        /// because isApproval defaults to false. Returns null when nothing matches.
        /// </summary>
        public async Task<Timecard> GetTimecardByIdAsync(string id)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return (await GetTimecardsAsync(null, false, id: id)).FirstOrDefault();
        }

        /// <summary>
        /// Full read: job and cost code keys hidden from the role are blanked before grouping by
        /// job.
        /// </summary>
        public async Task<List<JobTimecard>> GetAllClockedInTimecardsAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            return await GetAllClockedInTimecardsAsync(false);
        }

        /// <summary>
        /// List-only read: keys are not blanked before grouping by job.
        /// </summary>
        public async Task<List<JobTimecard>> GetAllClockedInTimecardsListAsync()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            return await GetAllClockedInTimecardsAsync(true);
        }

        /// <summary>
        /// Finds plain timecards that have a start but no stop. It keeps only those belonging to
        /// employees the maintenance layer returns and groups them into one JobTimecard per job
        /// number. Group details are loaded only when at least one timecard carries a GroupID. A
        /// timecard whose JobNo was blanked by the full read has an empty job number and is skipped
        /// by the loop below.
        /// </summary>
        private async Task<List<JobTimecard>> GetAllClockedInTimecardsAsync(bool listOnly)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            var employees = await (await MaintenanceBusiness.Factory(_dbOperations)).GetEmployeesAsync(true, null);
            // The predicate StartTime > DateTime.MinValue && StopTime == null selects exactly the
            // rows the other reads exclude.
            var clockedInTimecards = await GetTimecardsAsync(o => o.StartTime > DateTime.MinValue && o.StopTime == null, listOnly, employees: employees);

            var allowedEmployeeNos = employees.Select(o => o.employee_no);
            // allowedEmployeeNos is a deferred query, so it is re-enumerated for each timecard
            // checked here.
            clockedInTimecards = clockedInTimecards.Where(o => allowedEmployeeNos.Contains(o.EmployeeNo)).ToList();

            var job_nos = clockedInTimecards.Select(o => o.JobNo).Distinct();

            var groupIds = clockedInTimecards.Where(o => !string.IsNullOrWhiteSpace(o.GroupID)).Select(o => o.GroupID).Distinct().ToList();
            IEnumerable<Group> dbGroups;

            // Skips the group lookup when no clocked-in timecard belongs to a group, and uses an
            // empty sequence instead.
            if (groupIds.Count > 0)
            {
                dbGroups = await _employeeGroupsBusiness.GetEmployeeGroupsViewModelAsync(groupIds, employees.ToList());
            }
            else
            {
                dbGroups = Enumerable.Empty<Group>();
            }
            

            var jobTimecards = new List<JobTimecard>();

            // job_nos keeps first-seen order, so the JobTimecard list follows the order of the
            // query results.
            foreach (var job_no in job_nos)
            {
                if (!string.IsNullOrWhiteSpace(job_no))
                {
                    var jt = GetTimecardsForJob(clockedInTimecards, dbGroups, job_no);
                    jobTimecards.Add(jt);
                }
            }
            return jobTimecards;
        }

        /// <summary>
        /// Builds one JobTimecard for job_no. Ungrouped timecards go straight into Timecards.
        /// Grouped ones become members of a per-GroupID copy of the loaded Group. For example,
        /// timecard A with no group, plus B and C in group "G1", gives Timecards [A] and Groups
        /// [G1] with two members and MemberCount 2.
        /// </summary>
        private static JobTimecard GetTimecardsForJob(List<Timecard> clockedInTimecards, IEnumerable<Group> dbGroups, string job_no)
        {
            var timecardsForJob = clockedInTimecards.Where(o => o.JobNo == job_no).ToList();
            // The job description is taken from the first matching timecard; all of them come from
            // the same joined Jobs row.
            var jobDesc = timecardsForJob.FirstOrDefault()?.job_full_description;
            
            var jt = new JobTimecard
            {
                JobNo = job_no,
                JobFullDescription = jobDesc,
                Timecards = new List<Timecard>()
            };

            var groups = new Dictionary<string, Group>();
            foreach (var timecard in timecardsForJob)
            {
                if (string.IsNullOrWhiteSpace(timecard.GroupID))
                {
                    jt.Timecards.Add(timecard);
                }
                else
                {
                    // The first timecard of each group creates the entry. An unknown GroupID falls
                    // back to a new Group().
                    if (!groups.ContainsKey(timecard.GroupID))
                    {
                        var dbGroup = dbGroups.FirstOrDefault(o => o.GroupID == timecard.GroupID) ?? new Group();
                        // The group is copied through CloneJson with a fresh member list, so
                        // members added for this job never reach the shared dbGroups objects or
                        // the same group under another job.
                        groups.Add(timecard.GroupID, UtilityService.CloneJson(dbGroup));
                        groups[timecard.GroupID].GroupMembers = new List<GroupMember>();
                    }
                    // EmployeeClockedInJobNo searches all clocked-in timecards, not only this
                    // job's, and takes the first one for the employee.
                    groups[timecard.GroupID].GroupMembers.Add(new GroupMember
                    {
                        EmployeeTimecard = timecard,
                        MemberNo = timecard.EmployeeNo,
                        FullName = timecard.employee_full_description,
                        // Add what job the employee has clocked in to
                        EmployeeClockedInJobNo = clockedInTimecards.FirstOrDefault(o => o.EmployeeNo == timecard.EmployeeNo)?.JobNo
                    });
                }
            }

            foreach (var group in groups)
            {
                // MemberCount is set only after all members are added, so it equals the final
                // member list size.
                group.Value.MemberCount = group.Value.GroupMembers.Count();
            }

            // Groups is assigned only when at least one grouped timecard exists; otherwise the
            // property keeps whatever JobTimecard sets by default.
            if (groups.Any())
            {
                jt.Groups =  groups.Select(o => o.Value).ToList();
            };
            return jt;
        }

        /// <summary>
        /// The predicate is null, so clocked-in timecards for the job are returned too. Rejected,
        /// approval and expense records are not.
        /// </summary>
        public async Task<List<Timecard>> GetTimecardsByJobNoAsync(string jobNo)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }
            return await GetTimecardsAsync(null, false, null, null, jobNo);
        }

        /// <summary>
        /// skipValidation puts every record in ValidRecords unchanged. Otherwise each timecard is
        /// paired with the earn_type_flag of its earn code, looked up from the full earn code list.
        /// FLValidator then splits the pairs using the company settings and the clock-in flag.
        /// </summary>
        private async Task<CollectionValidationResult<Timecard>> ValidateTimecardsAsync(List<Timecard> timecardList, bool isClockIn, bool skipValidation)
        {
            var result = new CollectionValidationResult<Timecard>();

            if (skipValidation)
            {
                result.ValidRecords.AddRange(timecardList);
            }
            else
            {
                var companySettings = await _settingsBusiness.GetCompanySettingsAsync();
                var maintenanceBusiness = await MaintenanceBusiness.Factory(_dbOperations);
                var earnCodeList = await maintenanceBusiness.GetEarnCodesAsync(false, false, null);

                var timecardEarnCodeList = new List<(Timecard, string)>();

                foreach (var timecard in timecardList)
                {
                    // When no earn code matches EarnTypeNo, the paired flag is null.
                    timecardEarnCodeList.Add((timecard, earnCodeList.Where(e => e.earn_type_no == timecard.EarnTypeNo).Select(o => o.earn_type_flag).FirstOrDefault()));
                }

                result = FLValidator.ValidateTimecards(timecardEarnCodeList, companySettings, isClockIn);
            }

            return result;
        }

        /// <summary>
        /// Validates timecards, fills in their missing data and saves the valid ones to the local db,
        /// optionally recording the maintenance items they use as recently used.
        /// </summary>
        /// <param name="timecardList">list of timecards that will be validated and then saved to db if valid</param>
        /// <param name="saveRecentlyUsedMaintenanceItems">flag that determines whether or not to save recently used maintenance items</param>
        /// <param name="isClockIn">indicates if save method is for clock in timecards</param>
        /// <param name="skipValidation">treats all timecards as valid when set</param>
        /// <returns>the saved timecards and the invalid records</returns>
        public async Task<MultiTransactionResult<Timecard>> SaveTimecards(List<Timecard> timecardList, bool saveRecentlyUsedMaintenanceItems, bool isClockIn, bool skipValidation = false)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var result = new MultiTransactionResult<Timecard>();
            
            // Stamping covers the whole input list before validation, so invalid records come back
            // stamped as well.
            timecardList.UpdateCloudRecordsWithUserAndSyncInformation(UserInfo);

            // Holds one new GUID per GroupID for this call only. Timecards sharing a group in the
            // same save share a TransactionNo; separate calls produce different ones.
            Dictionary<string, Guid> groupTransactionDictionary = new Dictionary<string, Guid>();

            // Invalid records are added to result.ErrorResult.InvalidObjects and are not saved.
            var validTimecards = await ValidateTimecardsAsync(timecardList, isClockIn, skipValidation, result);

            if (validTimecards.Any())
            {
                SetTimecardData(groupTransactionDictionary, validTimecards);
                // The records returned by the save, not the input objects, feed the location step
                // and SuccessResult.
                var saveResult = await _dbOperations.SaveAsync(validTimecards);

                if (isClockIn)
                {
                    // Geotags are stored only on clock-in saves, and only after save so each
                    // record has its ID.
                    await SetCICOLocation(saveResult);
                }
                result.SuccessResult.AddRange(saveResult);

                // Recently used items are pushed only after a successful save, so a failed save
                // leaves them unchanged.
                await SaveRecentlyUsedItemsAsync(saveRecentlyUsedMaintenanceItems, validTimecards);
            }

            return result;
        }

        /// <summary>
        /// Saves one expense record with validation skipped, so it always counts as valid, together
        /// with any images. Any exception from the save or the recently-used step is caught and
        /// turns into false; true means both finished.
        /// </summary>
        public async Task<bool> SaveExpenseTimecardsAsync(Timecard expense, bool saveRecentlyUsedMaintenanceItems, List<TimecardImage> imageList = null)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var isSuccess = false;
            var timecardList = new List<Timecard> { expense };
            timecardList.UpdateCloudRecordsWithUserAndSyncInformation(UserInfo);

            Dictionary<string, Guid> groupTransactionDictionary = new Dictionary<string, Guid>();
            // The throwaway result collects nothing, because skipping validation yields no invalid
            // records.
            var validTimecards = await ValidateTimecardsAsync(timecardList, false, true, new MultiTransactionResult<Timecard>());
            if (validTimecards.Any())
            {
                try
                {
                    SetTimecardData(groupTransactionDictionary, validTimecards);
                    await _dbOperations.SaveAsync(validTimecards, imageList);

                    await SaveRecentlyUsedItemsAsync(saveRecentlyUsedMaintenanceItems, validTimecards);
                    isSuccess = true;
                }
                catch (Exception)
                {
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Wraps the validator so that invalid records are added to the caller's result and only
        /// valid ones are returned to save.
        /// </summary>
        private async Task<List<Timecard>> ValidateTimecardsAsync(List<Timecard> timecardList, bool isClockIn, bool skipValidation, MultiTransactionResult<Timecard> result)
        {
            // call validate and separate valid/invalid timecards in timecardList
            var validationResult = await ValidateTimecardsAsync(timecardList, isClockIn, skipValidation);
            if (validationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            return validationResult.ValidRecords;
        }

        /// <summary>
        /// Each saved record that carries a location gets its TimecardRecordID set from the record
        /// ID and is sent alone to UpdateTimecardLocationAsync. Guid.Parse throws FormatException
        /// if an ID is not a GUID, which stops the remaining records.
        /// </summary>
        private async Task SetCICOLocation(List<Timecard> saveResult)
        {
            //save tc's geotag records
            foreach (var record in saveResult)
            {
                if (record.TimecardLocation != null)
                {
                    record.TimecardLocation.TimecardRecordID = Guid.Parse(record.ID);
                    List<TimecardLocation> tcLocations = new List<TimecardLocation>();
                    tcLocations.Add(record.TimecardLocation);
                    await _timecardLocationBusiness.UpdateTimecardLocationAsync(UserInfo, tcLocations);
                }
            }
        }

        /// <summary>
        /// Fills defaults just before saving: TimecardDate becomes today's local date when it is
        /// DateTime.MinValue or earlier, and a null TimecardTime copies TimecardDate. Grouped
        /// timecards get Format 2 and the group's shared TransactionNo; ungrouped ones get Format 1
        /// and keep their TransactionNo. For GroupIDs "G1", "G1" and "", the first two share one
        /// new GUID with Format 2 and the third gets Format 1.
        /// </summary>
        private void SetTimecardData(Dictionary<string, Guid> groupTransactionDictionary, List<Timecard> validTimecards)
        {
            var now = DateTime.Now;

            foreach (var timecard in validTimecards)
            {
                if (timecard.TimecardDate <= DateTime.MinValue)
                {
                    timecard.TimecardDate = now.Date;
                }
                if (timecard.TimecardTime == null)
                {
                    timecard.TimecardTime = timecard.TimecardDate;
                }

                if (!string.IsNullOrWhiteSpace(timecard.GroupID))
                {
                    if (!groupTransactionDictionary.Any(o => o.Key == timecard.GroupID))
                    {
                        groupTransactionDictionary.Add(timecard.GroupID, Guid.NewGuid());
                    }

                    timecard.TransactionNo = groupTransactionDictionary[timecard.GroupID];
                    timecard.Format = 2;
                }
                else
                {
                    timecard.Format = 1;
                }
            }
        }

        /// <summary>
        /// When enabled, pushes seven maintenance keys per record in a fixed order, plus the group
        /// when GroupID is set. Records sharing a key push it again, and empty keys are passed
        /// through as they are.
        /// </summary>
        private async Task SaveRecentlyUsedItemsAsync(bool saveRecentlyUsedMaintenanceItems, List<Timecard> validTimecards)
        {
            if (saveRecentlyUsedMaintenanceItems)
            {
                foreach (var record in validTimecards)
                {
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Jobs), record.JobNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Phases), record.PhaseNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Employees), record.EmployeeNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(CostCodes), record.CostCodeNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(EarnCodes), record.EarnTypeNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Trades), record.TradeNo, UserInfo);
                    await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Shifts), record.ShiftNo, UserInfo);
                    if (!string.IsNullOrWhiteSpace(record.GroupID))
                    {
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(EmployeeGroup), record.GroupID, UserInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Soft-deletes the given records through SetTimecardsAsDeleted and saves them in one call.
        /// Blank or unknown IDs are skipped. The method returns true whenever it finishes without
        /// throwing.
        /// </summary>
        public async Task<bool> DeleteTimecards(List<string> recordIds, bool submitted)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var tcsToDelete = await SetTimecardsAsDeleted(recordIds, submitted);

            if (tcsToDelete.Count > 0)
            {
                await _dbOperations.SaveAsync<Timecard>(tcsToDelete);
            }

            return true;
        }

        /// <summary>
        /// Soft-deletes expense records and their images. Images are saved in the same call as the
        /// records when any exist. Nothing is saved when no record was found, even if images were.
        /// </summary>
        public async Task<bool> DeleteExpenseTimecards(List<string> recordIds, bool submitted)
        {
            var tcsToDelete = await SetTimecardsAsDeleted(recordIds, submitted);
            var tcImagesToDelete = await SetTimecardImagesAsDeleted(recordIds, submitted);

            if (tcsToDelete.Count > 0)
            {
                if (tcImagesToDelete?.Count > 0)
                {
                    await _dbOperations.SaveAsync(tcsToDelete, tcImagesToDelete);
                }
                else
                {
                    await _dbOperations.SaveAsync(tcsToDelete);
                }
            }

            return true;
        }

        /// <summary>
        /// Blank IDs and IDs that are not GUIDs are skipped. Every image linked to a valid ID is
        /// marked deleted, optionally submitted, unsynced and updated with the current UTC time.
        /// </summary>
        public async Task<List<TimecardImage>> SetTimecardImagesAsDeleted(List<string> recordIds, bool submitted)
        {
            List<TimecardImage> tcImagesToDelete = new List<TimecardImage>();
            var now = DateTime.Now.ToUniversalTime();

            foreach (var recordId in recordIds)
            {
                if (!string.IsNullOrEmpty(recordId) && Guid.TryParse(recordId, out var idAsGuid))
                {
                    foreach (var record in await _dbOperations.GetAsync<TimecardImage>(i => i.TimecardRecordID == idAsGuid))
                    {
                        if (record != null)
                        {
                            record.IsDeleted = true;
                            if (submitted)
                            {
                                record.IsSubmitted = true;
                            }
                            record.UpdateDate = now;
                            record.IsSynced = false;
                            tcImagesToDelete.Add(record);
                        }
                    }
                }
            }

            return tcImagesToDelete;
        }

        /// <summary>
        /// Each non-empty ID is loaded separately. The record is marked deleted, optionally
        /// submitted, unsynced and stamped with the current UTC time. The changes stay in memory
        /// until the caller saves them.
        /// </summary>
        private async Task<List<Timecard>> SetTimecardsAsDeleted(List<string> recordIds, bool submitted)
        {
            List<Timecard> tcsToDelete = new List<Timecard>();
            var now = DateTime.Now.ToUniversalTime();

            foreach (var recordId in recordIds)
            {
                if (!string.IsNullOrEmpty(recordId))
                {
                    var record = await _dbOperations.GetAsync<Timecard>(recordId);

                    if (record != null)
                    {
                        record.IsDeleted = true;

                        if (submitted)
                        {
                            record.IsSubmitted = true;
                        }

                        record.UpdateDate = now;
                        record.IsSynced = false;
                        tcsToDelete.Add(record);
                    }
                }
            }

            return tcsToDelete;
        }

        /// <summary>
        /// Needs CICO access here and timecard access inside SaveTimecards, so both role checks
        /// must pass. Validation runs in clock-in mode and locations are stored after saving.
        /// </summary>
        public async Task<MultiTransactionResult<Timecard>> ClockInTimecardsAsync(IEnumerable<Timecard> timecardsToClockIn, bool saveRecentlyUsedMaintenanceItems)
        {
            if (await HasCICOAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            return await SaveTimecards(timecardsToClockIn.ToList(), saveRecentlyUsedMaintenanceItems, true);
        }

        /// <summary>
        /// Clocks out each timecard at clockOutTime. A timecard that runs past its start day is
        /// split into two rows. All rows are saved together at the end, so a validation failure in
        /// ClockOutTimecard throws before anything is written. Locations are collected only with
        /// geotagging access and saved only if ValidateTimecardLocations returns some; otherwise
        /// the timecards are saved alone.
        /// </summary>
        public async Task<List<Timecard>> ClockOutTimecardsAsync(IEnumerable<Timecard> timecardsToClockOut, DateTime clockOutTime)
        {
            if (await HasCICOAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var clockedOutTimecards = new List<Timecard>();
            var locations = new List<TimecardLocation>();
            var tcsToSaveList = new List<Timecard>();
            var now = DateTime.Now.ToUniversalTime();
            bool hasGeotaggingAccess = await HasCICOGeotaggingAccess();

            foreach (var timecard in timecardsToClockOut)
            {
                // These stamps are set again inside ClockOutTimecard; a second-day row cloned from
                // this record carries them as well.
                timecard.UpdateDate = now;
                timecard.IsSynced = false;

                // secondDayTimecard is null when the shift stays within one day, and only then is
                // a single row saved.
                Timecard firstDayTimecard, secondDayTimecard;
                (firstDayTimecard, secondDayTimecard) = ClockOutTimecard(timecard, clockOutTime);

                tcsToSaveList.Add(firstDayTimecard);
                if (secondDayTimecard != null)
                {
                    tcsToSaveList.Add(secondDayTimecard);
                }

                // Both day rows' locations are collected: the first keeps the clock-in point and
                // the second keeps the real clock-out point.
                if (hasGeotaggingAccess)
                {
                    if (timecard.TimecardLocation != null)
                    {
                        locations.Add(timecard.TimecardLocation);
                    }
                    if (secondDayTimecard != null && secondDayTimecard.TimecardLocation != null)
                    {
                        locations.Add(secondDayTimecard.TimecardLocation);
                    }
                }
            }

            if (locations.Count() > 0)
            {
                List<TimecardLocation> validLocations = new List<TimecardLocation>();
                validLocations = await _timecardLocationBusiness.ValidateTimecardLocations(UserInfo, locations);

                if (validLocations != null && validLocations.Count() > 0)
                {
                    // The timecards are saved together with the validated locations, and only the
                    // timecard part of the result is returned.
                    var timecardsResult = await _dbOperations.SaveAsync(tcsToSaveList, validLocations);
                    clockedOutTimecards.AddRange(timecardsResult.Item1);
                }
                else
                {
                    clockedOutTimecards.AddRange(await _dbOperations.SaveAsync(tcsToSaveList));
                }
            }
            else
            {
                clockedOutTimecards.AddRange(await _dbOperations.SaveAsync(tcsToSaveList));
            }

            return clockedOutTimecards;
        }

        /// <summary>
        /// Loads the unsubmitted records for the IDs and splits them by approval routing. Records
        /// not routed to approval are soft-deleted as submitted, one at a time, and their IDs go to
        /// SubmittedIDs. Routed records are saved with their approval flags and appear in
        /// SuccessResult but not in SubmittedIDs.
        /// </summary>
        public async Task<MultiTransactionResult<Timecard>> SubmitTimecards(List<string> ids)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var timecardsToSubmit = await GetFilteredTimecards(ids);
            var companySettings = await _settingsBusiness.GetCompanySettingsAsync();
            var result = new MultiTransactionResult<Timecard>();

            var (approvalTcs, approveTcs) = await SplitRecordsForApproval(timecardsToSubmit, companySettings);

            // submit timecards that don't need to be delegated to approval
            foreach (var tc in approveTcs)
            {
                // DeleteTimecards reloads the record by ID and repeats the access check for every
                // record.
                if (await DeleteTimecards(new List<string> { tc.ID }, true))
                {
                    result.SubmittedIDs.Add(tc.ID);
                    result.SuccessResult.Add(tc);
                }
            }

            // delegate/save records to approval that were set as such
            if (approvalTcs?.Count() > 0)
            {
                // The approval flags were set on these objects during the split, and this save
                // writes them.
                await _dbOperations.SaveAsync(approvalTcs.ToList());
                result.SuccessResult.AddRange(approvalTcs);
            }

            return result;
        }

        /// <summary>
        /// Same flow as SubmitTimecards, except that non-routed records are soft-deleted together
        /// with their images.
        /// </summary>
        public async Task<MultiTransactionResult<Timecard>> SubmitExpenseTimecards(List<string> ids)
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            var timecardsToSubmit = await GetFilteredTimecards(ids);
            var companySettings = await _settingsBusiness.GetCompanySettingsAsync();
            var result = new MultiTransactionResult<Timecard>();

            var (approvalTcs, approveTcs) = await SplitRecordsForApproval(timecardsToSubmit, companySettings);

            // submit timecards that don't need to be delegated to approval
            foreach (var tc in approveTcs)
            {
                // DeleteExpenseTimecards marks the expense and its images as submitted and deleted
                // in one save.
                if (await DeleteExpenseTimecards(new List<string> { tc.ID }, true))
                {
                    result.SubmittedIDs.Add(tc.ID);
                    result.SuccessResult.Add(tc);
                }
            }

            // delegate/save records to approval that were set as such
            if (approvalTcs?.Count() > 0)
            {
                await _dbOperations.SaveAsync(approvalTcs.ToList());
                result.SuccessResult.AddRange(approvalTcs);
            }

            return result;
        }

        /// <summary>
        /// Null and empty IDs are dropped; if none remain, ArgumentException is thrown. All
        /// Timecard rows are then loaded and filtered in memory to matching IDs that are not
        /// deleted, submitted or already in approval. If none match,
        /// CriticalRecordNotFoundException lists the original IDs. The returned sequence is
        /// deferred, so each enumeration filters the loaded list again.
        /// </summary>
        private async Task<IEnumerable<Timecard>> GetFilteredTimecards(List<string> ids)
        {
            List<string> filteredIds = UtilityService.FilterOutNullAndEmptyFromStringList(ids);

            if (!filteredIds.Any())
            {
                throw new ArgumentException("There were no ids specified as parameters");
            }

            var timecardsToSubmit = (await _dbOperations.GetAsync<Timecard>())
                                        .Where(i => filteredIds.Contains(i.ID) && !i.IsDeleted && !i.IsSubmitted && !i.IsApproval);

            if (!timecardsToSubmit.Any())
            {
                throw new CriticalRecordNotFoundException(@"Timecard record(s) not found in the database: " + string.Join(",", ids));
            }
            return timecardsToSubmit;
        }

        /// <summary>
        /// When approval is off or settings are null, every record goes to the direct list.
        /// Otherwise the record's member ID is chosen by the company's assignment method. The first
        /// approval group with an exactly matching member takes the record. For example, with the
        /// Job method, a record with JobNo "100" and a group with ID "5" containing member "100"
        /// gets ApprovalGroupID 5.
        /// </summary>
        private async Task<(IEnumerable<Timecard>, IEnumerable<Timecard>)> SplitRecordsForApproval(IEnumerable<Timecard> timecardsToSubmit, CompanySetting companySettings)
        {
            (var companyApprovalGroups, var assignmentMethod) = await GetCompanyApprovalGroups(companySettings);

            var assignForApproval = new List<Timecard>();
            var approveTcs = new List<Timecard>();

            foreach (var tc in timecardsToSubmit)
            {
                if (companySettings == null || !companySettings.IsTCApprovalEnabled)
                {
                    approveTcs.Add(tc);
                    continue;
                }

                var approvalMemberIdToFind = GetApprovalMemberIDBasedOnAssignmentMethod(tc, (int)assignmentMethod);

                ApprovalGroup group = null;
                group = companyApprovalGroups
                        .Where(g => g.GroupMembers.Any(m => m.MemberID == approvalMemberIdToFind))
                        .FirstOrDefault();

                if (group != null)
                {
                    // A routed record gets a new version GUID, is marked unsynced and is stamped
                    // with the UTC time, so the change is sent on the next sync.
                    tc.IsApproval = true;
                    tc.ApprovalGroupID = UtilityService.SafeCastStringToNullableInt(group.ID);
                    tc.TimecardVersionGUID = Guid.NewGuid();
                    tc.IsSynced = false;
                    tc.UpdateDate = DateTime.Now.ToUniversalTime();

                    assignForApproval.Add(tc);
                }
                else
                {
                    approveTcs.Add(tc);
                }
            }

            return (assignForApproval, approveTcs);
        }

        /// <summary>
        /// With approval enabled, loads the approval groups for the user's client and company,
        /// attaches approvers and members by matching ApprovalGroupID in string form against
        /// group.ID, and reads the assignment method from settings. Otherwise it returns an empty
        /// list and the Employee method.
        /// </summary>
        private async Task<(List<ApprovalGroup>, FLBusinessHelper.MobileApprovalAssignmentMethod)> GetCompanyApprovalGroups(CompanySetting companySettings)
        {
            List<ApprovalGroup> companyApprovalGroups = new List<ApprovalGroup>();
            FLBusinessHelper.MobileApprovalAssignmentMethod assignmentMethod = FLBusinessHelper.MobileApprovalAssignmentMethod.Employee;

            if (companySettings != null && companySettings.IsTCApprovalEnabled)
            {
                companyApprovalGroups = await _dbOperations.GetAsync<ApprovalGroup>(x => x.ClientRowID == UserInfo.ClientRowID && x.CompanyRowID == UserInfo.CompanyRowID);

                // Convert.ToInt32 throws FormatException if a group ID is not numeric.
                var groupIds = companyApprovalGroups.Select(x => Convert.ToInt32(x.ID)).ToList();

                var approvers = await _dbOperations.GetAsync<ApprovalGroupApprover>(x => groupIds.Contains(x.ApprovalGroupID));
                var members = await _dbOperations.GetAsync<ApprovalGroupMember>(x => groupIds.Contains(x.ApprovalGroupID));

                foreach (var approvalGroup in companyApprovalGroups)
                {
                    approvalGroup.GroupApprovers = approvers.Where(x => x.ApprovalGroupID.ToString() == approvalGroup.ID).ToList();
                    approvalGroup.GroupMembers = members.Where(x => x.ApprovalGroupID.ToString() == approvalGroup.ID).ToList();
                }

                assignmentMethod = (FLBusinessHelper.MobileApprovalAssignmentMethod)companySettings.TCApprovalAssignMethod;
            }

            return (companyApprovalGroups, assignmentMethod);
        }

        /// <summary>
        /// Employee, Job and User methods read EmployeeNo, JobNo and UserNo. Any other value leaves
        /// an empty string, which is compared against member IDs like any other value.
        /// </summary>
        private string GetApprovalMemberIDBasedOnAssignmentMethod(Timecard timecard, int assignmentMethod)
        {
            string approvalMemberIdToFind = "";
            switch (assignmentMethod)
            {
                case (int)FLBusinessHelper.MobileApprovalAssignmentMethod.Employee:
                    approvalMemberIdToFind = timecard.EmployeeNo;
                    break;
                case (int)FLBusinessHelper.MobileApprovalAssignmentMethod.Job:
                    approvalMemberIdToFind = timecard.JobNo;
                    break;
                case (int)FLBusinessHelper.MobileApprovalAssignmentMethod.User:
                    approvalMemberIdToFind = timecard.UserNo;
                    break;
            }          

            return approvalMemberIdToFind;
        }

        /// <summary>
        /// Selects the user's undeleted, unsubmitted, non-approval plain timecards through a LINQ
        /// predicate. Clocked-in records are then dropped in memory, and the rest go to
        /// SubmitTimecards. With nothing to submit it returns a result whose SuccessResult is an
        /// empty list.
        /// </summary>
        public async Task<MultiTransactionResult<Timecard>> SubmitAllTimecards()
        {
            if (await HasTimecardsAccess() == false)
            {
                throw new ForbiddenOperationException();
            }

            // UserNo is compared with the raw UserName because this is a LINQ predicate, not a
            // quoted SQL string.
            var bulkTimecardsToSubmit = (await _dbOperations.GetAsync<Timecard>(o => o.CompanyRowID == UserInfo.CompanyRowID && o.ClientNo == UserInfo.ClientID && o.UserNo == UserInfo.UserName && o.IsDeleted == false && o.IsSubmitted == false && o.TimecardType == (int)TimecardType.Timecard && o.IsApproval == false))
                                        .Where(x => (x.StartTime == null && x.StopTime == null) || (x.StartTime > DateTime.MinValue && x.StopTime > DateTime.MinValue)).ToList();

            MultiTransactionResult<Timecard> result = new MultiTransactionResult<Timecard>();
            if (!bulkTimecardsToSubmit.Any())
            {
                result.SuccessResult = new List<Timecard>();
            }
            else
            {
                result = await SubmitTimecards(bulkTimecardsToSubmit.Select(m => m.ID).ToList());
            }

            return result;
        }

        #region ClockOut methods

        /// <summary>
        /// Divides the milliseconds between the two times by 3,600,000 and rounds to two decimals
        /// with decimal Math.Round, which rounds midpoints to even. For example, 08:00 to 16:45
        /// gives 31,500,000 ms, or 8.75; 08:00 to 08:20 gives 0.3333, rounded to 0.33. If either
        /// time is null, .Value throws InvalidOperationException.
        /// </summary>
        private decimal DetermineTimecardHours(DateTime? startTimestamp, DateTime? stopTimestamp)
        {
            var hours = (decimal)(stopTimestamp - startTimestamp).Value.TotalMilliseconds / (1000 * 60 * 60);
            return Math.Round(hours, 2);
        }

        /// <summary>
        /// ClockInClockOutValidator errors become an InvalidOperationException naming the timecard
        /// and employee. Start and stop times are cut to whole minutes. An unlinked location is
        /// tied to the timecard ID. A multi-day span is split: the clone is made while StopTime
        /// still holds the real clock-out, and the original then ends a minute before midnight of
        /// its start day. Hours are recomputed from the final times.
        /// </summary>
        private (Timecard, Timecard) ClockOutTimecard(Timecard timecard, DateTime clockoutTime)
        {
            var result = new ClockInClockOutValidator().Validate(timecard);
            if (result.Errors.Any())
            {
                string exceptionMessage = GetCannotClockOutExceptionMessage(timecard, result.Errors.Select(o => o.ErrorMessage));
                throw new InvalidOperationException(exceptionMessage);
            }

            Timecard secondDayTimecard = null;
            // The UTC update stamp is set before cloning, so a second-day row gets the same value.
            timecard.UpdateDate = DateTime.Now.ToUniversalTime();

            // strip clockout time of seconds and milliseconds
            timecard.StartTime = UtilityService.ConvertDateTimeToMinutesOnly(timecard.StartTime.Value);
            timecard.StopTime = UtilityService.ConvertDateTimeToMinutesOnly(clockoutTime);

            // The location is linked before cloning, so the copy in the second-day row starts
            // linked and is then repointed.
            if (timecard.TimecardLocation != null)
            {
                if (timecard.TimecardLocation.TimecardRecordID == Guid.Empty)
                {
                    timecard.TimecardLocation.TimecardRecordID = Guid.Parse(timecard.ID);
                }
            }

            // The clone must be made before StopTime is moved, because it takes its stop time from
            // the original. For example, a start on Monday and a clock-out at 02:30 Tuesday gives
            // a second row from Tuesday 00:00 to 02:30, or 2.5 hours.
            if (timecard.SpansMultipleDays())
            {
                // generate a 2nd day to the original timecard
                secondDayTimecard = GenerateSecondDayTimecardFromMultiDayTimecard(timecard);

                // Make the first timecard a single day by moving the StopTime back a minute before midnight
                timecard.StopTime = timecard.StartTime.GetOneMinuteBeforeMidnight();
                secondDayTimecard.Hours = DetermineTimecardHours(secondDayTimecard.StartTime, secondDayTimecard.StopTime);

                if (timecard.TimecardLocation != null)
                {
                    // The first-day row no longer ends at the real clock-out moment, so its
                    // clock-out coordinates are cleared and ClockOutFlag is set to Auto. The clone of
                    // the location made for the second day keeps the original clock-out position.
                    timecard.TimecardLocation.ClockOutFlag = (int)TimecardLocationFlag.Auto;
                    timecard.TimecardLocation.ClockOutLatitude = null;  // Make sure to remove the latitude
                    timecard.TimecardLocation.ClockOutLongitude = null; // Make sure to remove the longitude
                }
            }
            // For a split timecard, Hours covers only the first-day part, from StartTime to the
            // moved StopTime.
            timecard.Hours = DetermineTimecardHours(timecard.StartTime, timecard.StopTime);
            return (timecard, secondDayTimecard);
        }

        /// <summary>
        /// Makes a CloneJson copy with a new GUID used for both ID and RecordID. The copy starts at
        /// midnight of the day after the original start and keeps the original stop time unless
        /// that still crosses into another day, in which case it is cut the same way. The dates
        /// move forward one day and hours are recomputed. At most two rows ever come from one
        /// clock-out.
        /// </summary>
        private Timecard GenerateSecondDayTimecardFromMultiDayTimecard(Timecard multiDayTimecard)
        {
            var newId = Guid.NewGuid();
            Timecard secondDayTimecard = multiDayTimecard.CloneJson();
            secondDayTimecard.ID = newId.ToString();
            secondDayTimecard.RecordID = newId;
            // For example, a StartTime of Monday 22:00 gives a clone StartTime of Tuesday 00:00,
            // because Date drops the time before AddDays(1).
            secondDayTimecard.StartTime = multiDayTimecard.StartTime.Value.Date.AddDays(1);
            secondDayTimecard.StopTime = secondDayTimecard.SpansMultipleDays() ? secondDayTimecard.StartTime.GetOneMinuteBeforeMidnight() : secondDayTimecard.StopTime;

            // TimecardDate, TimecardTime
            secondDayTimecard.TimecardDate = secondDayTimecard.TimecardDate + TimeSpan.FromDays(1);
            // A TimecardTime that is set moves forward one day; a null or MinValue one takes the
            // already-advanced TimecardDate.
            if (secondDayTimecard.TimecardTime != null && secondDayTimecard.TimecardTime != DateTime.MinValue)
            {
                secondDayTimecard.TimecardTime = secondDayTimecard.TimecardTime + TimeSpan.FromDays(1);
            }
            else
            {
                secondDayTimecard.TimecardTime = secondDayTimecard.TimecardDate;
            }
            secondDayTimecard.Hours = DetermineTimecardHours(secondDayTimecard.StartTime, secondDayTimecard.StopTime);

            if (secondDayTimecard.TimecardLocation != null)
            {
                // The cloned location gets its own identity and points to the new timecard. Its
                // clock-in side is cleared and ClockInFlag is set to Auto, because the second day
                // does not start at the real clock-in position.
                var newLocationId = Guid.NewGuid();
                secondDayTimecard.TimecardLocation.ID = newLocationId.ToString();
                secondDayTimecard.TimecardLocation.RecordID = newLocationId;
                secondDayTimecard.TimecardLocation.TimecardRecordID = Guid.Parse(secondDayTimecard.ID);
                secondDayTimecard.TimecardLocation.ClockInFlag = (int)TimecardLocationFlag.Auto;
                secondDayTimecard.TimecardLocation.ClockInLatitude = null;
                secondDayTimecard.TimecardLocation.ClockInLongitude = null;
            }
            return secondDayTimecard;
        }

        /// <summary>
        /// Joins the validator messages with "; ", so errors "A" and "B" end the message with "A;
        /// B". Aggregate without a seed needs at least one message, which the caller ensures by
        /// checking Errors.Any(). EmployeeNo.Trim() throws NullReferenceException when EmployeeNo
        /// is null.
        /// </summary>
        private string GetCannotClockOutExceptionMessage(Timecard timecard, IEnumerable<string> errorMessages)
        {
            return $"Could not clock out timecard {timecard.ID} for Employee {timecard.EmployeeNo.Trim()}:  {errorMessages.Aggregate((o, n) => $"{o}; {n}")}";
        }
        #endregion ClockOut methods

        /// <summary>
        /// Expense tracking alone grants access. Otherwise timecards must be enabled along with
        /// single entry, CICO or grid. Null settings deny access. Role settings are fetched again
        /// on every call.
        /// </summary>
        private async Task<bool> HasTimecardsAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings != null && (roleSettings.IsExpenseTrackingEnabled || (roleSettings.IsTimecardEnabled && (roleSettings.IsSingleTCEnabled || roleSettings.IsCICOEnabled || roleSettings.IsGridEnabled)));
        }

        /// <summary>
        /// Clock in and clock out need timecards and CICO enabled; null settings deny access.
        /// </summary>
        private async Task<bool> HasCICOAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings != null && roleSettings.IsTimecardEnabled && roleSettings.IsCICOEnabled;
        }

        /// <summary>
        /// Geotags are collected at clock-out only when geotagging is enabled in addition to the
        /// CICO access requirements.
        /// </summary>
        private async Task<bool> HasCICOGeotaggingAccess()
        {
            var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
            return roleSettings != null && roleSettings.IsTimecardEnabled && roleSettings.IsCICOEnabled && roleSettings.IsCICOGeotaggingEnabled;
        }
    }
}
