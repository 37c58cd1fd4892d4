/*
 * Builds the phase, cost code and earn code lookup lists from the local database for the signed-in
 * user's company. It also provides the shared recently-used selection. Each list method loads rows
 * and may narrow them using job budget data, company filters or role filters. It then stamps
 * RecentlyUsedOrder on rows that match the user's recently used keys. Phase and cost code queries
 * are built as SQL text, with job and phase numbers quoted through EscapeSqlLiteral. Earn codes
 * use predicate queries. The list methods read UserInfo, the settings business and the recently
 * used business, so the public constructor or Factory must set all three first.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public partial class MaintenanceBusiness : CommonBusiness, IMaintenanceBusiness
    {
        #region Properties
        /// <summary>
        /// Supplies the company settings and company filters that decide which cost codes and earn
        /// codes stay in a filtered list.
        /// </summary>
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Returns the user's recently used keys for a resource name; each lookup matches them
        /// against its rows to number RecentlyUsedOrder.
        /// </summary>
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        /// <summary>
        /// Its CompanyNo scopes the phase, cost code and earn code queries, and its RoleID selects
        /// the cost code filter rows.
        /// </summary>
        private CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Used only by Factory, which fills in the database handle and the dependencies after
        /// creating the instance.
        /// </summary>
        private MaintenanceBusiness()
        {
        }

        /// <summary>
        /// Reads userInformation.UserInfo once here, so a later reassignment of that property is
        /// not picked up by this instance.
        /// </summary>
        public MaintenanceBusiness(IDBOperations dbObj, IUserInformation userInformation, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _settingsBusiness = settingsBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
        }

        /// <summary>
        /// Async alternative to the public constructor. It sets the database handle first, because
        /// the next steps are given that handle. It then loads user info through ServicesBusiness
        /// using the _authModel's UserID and AccessToken, builds SettingsBusiness for that user and
        /// creates a new RecentlyUsedItemsBusiness. UserInfo is assigned last, after both awaited
        /// loads finish.
        /// </summary>
        public static async Task<MaintenanceBusiness> Factory(IDBOperations dbObj)
        {
            var mtceBusiness = new MaintenanceBusiness
            {
                _dbOperations = dbObj
            };

            var userInfo = await new ServicesBusiness(dbObj).GetUserInfo(mtceBusiness._authModel.UserID, mtceBusiness._authModel.AccessToken);

            mtceBusiness._settingsBusiness = await SettingsBusiness.Factory(dbObj, userInfo);
            mtceBusiness._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);

            mtceBusiness.UserInfo = userInfo;

            return mtceBusiness;
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit between single quotes in SQL text; for
        /// example, O'Neil becomes O''Neil. Null stays null, and string interpolation then inserts
        /// it as empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        #region Phases
        /// <summary>
        /// Returns SELECT DISTINCT text over Phases for the user's company, excluding deleted rows.
        /// With a job number, two LEFT JOINs add the job's budget phase name, the job's cost code
        /// method and a "phase_no - PhaseName" description. Budget rows with phase_status 'C' are
        /// never joined. Without a job number, only the plain Phases columns are selected.
        /// </summary>
        private string BuildPhasesQuery(string jobNo)
        {
            var phasesTable = nameof(Phases);
            var jobBudgetPhasesCCTable = nameof(JobBudgetPhaseCostCode);
            var jobsTable = nameof(Jobs);

            var query = $@"
                SELECT DISTINCT {phasesTable}.{nameof(DomainModel.Cas.Phases.company_no)},
                       {phasesTable}.{nameof(DomainModel.Cas.Phases.phase_no)},
                       {phasesTable}.{nameof(DomainModel.Cas.Phases.description)},
                       {phasesTable}.{nameof(DomainModel.Cas.Phases.company_id)},
                       {phasesTable}.{nameof(DomainModel.Cas.Phases.phase_id)},
                       {phasesTable}.{nameof(DomainModel.Cas.Phases.phase_full_description)}";

            // A whitespace-only job number counts as none, so no job columns are selected.
            if (!string.IsNullOrWhiteSpace(jobNo))
            {
                // IfNull turns a missing budget phase name into an empty string, and
                // GetPhasesAsync relies on that empty string to drop phases the job budget lacks.
                query += $@", IfNull({jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.PhaseName)}, '') as {nameof(DomainModel.Cas.Phases.job_phase_description)},
                       {jobsTable}.{nameof(Jobs.cost_code_method)} as {nameof(DomainModel.Cas.Phases.job_cost_code_method)},
                       (trim({jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.phase_no)}) || ' - ' || {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.PhaseName)}) as {nameof(DomainModel.Cas.Phases.job_phase_full_description)}
                FROM {phasesTable}
                LEFT JOIN {jobBudgetPhasesCCTable} ON {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.job_no)} = '{EscapeSqlLiteral(jobNo)}'
                AND {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.phase_no)} = {phasesTable}.{nameof(JobBudgetPhaseCostCode.phase_no)} AND
                {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.phase_status)} != 'C'
                LEFT JOIN {jobsTable} ON {jobsTable}.{nameof(Jobs.job_no)} = '{EscapeSqlLiteral(jobNo)}' AND
                {jobsTable}.{nameof(Jobs.company_no)} = {UserInfo.CompanyNo} AND {jobsTable}.{nameof(Jobs.IsDeleted)} = 0
                AND {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.phase_no)} = {phasesTable}.{nameof(DomainModel.Cas.Phases.phase_no)}";
            }
            else
            {
                query += $" FROM {phasesTable}";
            }

            // Appended after either FROM form, so both variants share the company and IsDeleted
            // conditions.
            query += $@"
                WHERE {phasesTable}.{nameof(DomainModel.Cas.Phases.company_no)} = {UserInfo.CompanyNo} AND {phasesTable}.{nameof(DomainModel.Cas.Phases.IsDeleted)} = 0";

            return query;
        }

        /// <summary>
        /// Loads the phases, then numbers RecentlyUsedOrder from the user's recently used phase
        /// numbers. It returns the list sorted by phase_no. Budget descriptions replace the company
        /// ones only when three things hold: the call is filtered, it has a job number, and the
        /// job's cost code method is budgeted.
        /// </summary>
        public async Task<List<DomainModel.Cas.Phases>> GetPhasesAsync(bool filtered, string jobNo, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var query = BuildPhasesQuery(jobNo);

            var phases = await _dbOperations.QueryAsync<DomainModel.Cas.Phases>(query);

            if (filtered && !string.IsNullOrWhiteSpace(jobNo))
            {
                var phasesToRemove = new List<DomainModel.Cas.Phases>();

                // The method comes from the first row whose trimmed job_cost_code_method equals
                // the budgeted constant; if no row matches, null is passed to IsJobBudgeted.
                if (FLBusinessHelper.IsJobBudgeted(phases.FirstOrDefault(x => x.job_cost_code_method?.Trim() == FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD)?.job_cost_code_method))
                {
                    foreach (var p in phases)
                    {
                        // An empty budget name is kept as an empty string, so the whitespace test
                        // below marks that phase for removal.
                        p.description = p.job_phase_description ?? "";
                        p.phase_full_description = p.job_phase_full_description ?? "";
                        if (string.IsNullOrWhiteSpace(p.description))
                        {
                            phasesToRemove.Add(p);
                        }
                    }
                }

                if (phasesToRemove.Count > 0)
                {
                    phases.RemoveAll(x => phasesToRemove.Contains(x));
                }
            }

            // A null supplied list becomes an empty sequence before it reaches the recently used
            // business.
            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(DomainModel.Cas.Phases), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Matches are numbered in recent order, and only the first phase matching a key is
                // stamped. For recent keys B, X, A and phases A and B, phase B gets 1 and A gets
                // 2. X matches nothing and uses no number. Phases with no match are left
                // untouched.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var phase in phases)
                    {
                        if (phase.phase_no == recentlyUsedItem)
                        {
                            phase.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            // Sorting is by phase number, not by recent order; GetRecentlyUsed gives the recent
            // ordering.
            return phases.OrderBy(o => o.phase_no).ToList();
        }
        #endregion

        #region Cost Codes
        /// <summary>
        /// Builds the cost code SELECT for the company, ordered by cost_code_no. Only for a job
        /// whose cost_code_method is the budgeted method does it LEFT JOIN that job's budget rows
        /// for this phase. The join adds the budget unit of measure, the cost code name and a
        /// "cost_code_no - CostCodeName" description, and budget rows with cost_code_status 'C' are
        /// never joined.
        /// </summary>
        private string BuildCostCodesQuery(string phaseNo, Jobs job, string jobNo)
        {
            var costCodesTable = nameof(CostCodes);
            var jobBudgetPhasesCCTable = nameof(JobBudgetPhaseCostCode);
            // A blank phase falls back to the default phase number before it is quoted into the
            // join.
            if (string.IsNullOrWhiteSpace(phaseNo))
            {
                phaseNo = FLBusinessHelper.DEFAULT_PHASE_NUMBER;
            }

            var query = $@"
                SELECT DISTINCT {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.company_no)},
                       {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.cost_code_no)},
                       {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.description)},
                       {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.cost_code_id)},
                       {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.unit_of_measure)},
                       {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.cost_code_full_description)}";

            if (job != null && job.cost_code_method == FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD)
            {
                query += $@", IfNull({jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.UnitOfMeasureNo)}, '') as JobCostCodeUnitOfMeasureNo, 
                        IfNull({jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.CostCodeName)}, '') as {nameof(DomainModel.Cas.CostCodes.job_cost_code_description)},
                       (trim({jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.cost_code_no)}) || ' - ' || {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.CostCodeName)}) as {nameof(DomainModel.Cas.CostCodes.job_cost_code_full_description)}
                FROM {costCodesTable}
                LEFT JOIN {jobBudgetPhasesCCTable} ON {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.job_no)} = '{EscapeSqlLiteral(jobNo)}'
                AND {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.phase_no)} = '{EscapeSqlLiteral(phaseNo)}'
                AND {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.cost_code_no)} = {costCodesTable}.{nameof(JobBudgetPhaseCostCode.cost_code_no)} AND
                {jobBudgetPhasesCCTable}.{nameof(JobBudgetPhaseCostCode.cost_code_status)} != 'C'";
            }
            else
            {
                query += $" FROM {costCodesTable}";
            }

            query += $@"
                WHERE {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.company_no)} = {UserInfo.CompanyNo} AND {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.IsDeleted)} = 0
                ORDER BY {costCodesTable}.{nameof(DomainModel.Cas.CostCodes.cost_code_no)}";

            return query;
        }

        /// <summary>
        /// Returns the company's cost codes for a job and phase, in the SQL order by cost_code_no.
        /// When filtering is on and the job exists, it first applies the role's cost code filter.
        /// For budgeted jobs it then swaps in the budget names and drops codes whose description
        /// ends up blank. RecentlyUsedOrder is stamped last.
        /// </summary>
        public async Task<List<DomainModel.Cas.CostCodes>> GetCostCodesAsync(string jobNo, string phaseNo, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null, bool isFiltered = true)
        {
            if (string.IsNullOrWhiteSpace(phaseNo))
            {
                phaseNo = FLBusinessHelper.DEFAULT_PHASE_NUMBER;
            }

            // The job is looked up by number alone, taking the first match; when none is found, no
            // filtering or description swap happens.
            var jobs = await _dbOperations.GetAsync<Jobs>(x => x.job_no == jobNo);
            Jobs job = jobs.FirstOrDefault();

            string query = BuildCostCodesQuery(phaseNo, job, jobNo);

            var costCodes = await _dbOperations.QueryAsync<DomainModel.Cas.CostCodes>(query);

            List<string> costCodesFiltered = new List<string>();
            var ccToRemove = new List<DomainModel.Cas.CostCodes>();
            if (isFiltered && job != null)
            {
                // Filter rows hold RoleID as text, so the numeric role is converted before
                // comparing.
                var userRoleIdString = UserInfo.RoleID.ToString();
                var jobCostCodeFilters = await _dbOperations.GetAsync<JobCostCodeFilter>(o => o.RoleID == userRoleIdString && o.IsDeleted == false);
                CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

                // Passes the job number so that FilterCostCodes can prefer a filter set for this
                // job over the role's default one.
                costCodesFiltered = FilterCostCodes(costCodes, jobCostCodeFilters, companySettings, job.cost_code_method, jobNo, phaseNo);

                // Only cost codes in the filtered list are kept, so an empty Method 2 filter
                // shows none here.
                costCodes.RemoveAll(x => !costCodesFiltered.Contains(x.cost_code_no));

                if (job.cost_code_method == FLBusinessHelper.JOB_BUDGETED_COST_CODE_METHOD)
                {
                    costCodes = costCodes.Select(c =>
                    {
                        // A null budget description falls back to the company description. The
                        // empty string that IfNull yields when no budget row joined is kept, so
                        // such codes are removed below.
                        c.description = c.job_cost_code_description != null ? c.job_cost_code_description : c.description;
                        c.cost_code_full_description = c.job_cost_code_full_description != null ? c.job_cost_code_full_description : c.cost_code_full_description;
                        if (string.IsNullOrWhiteSpace(c.description))
                        {
                            ccToRemove.Add(c);
                        }
                        return c;
                    }).ToList();
                }

                if (ccToRemove.Count > 0)
                {
                    costCodes.RemoveAll(x => ccToRemove.Contains(x));
                }
            }

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(CostCodes), UserInfo, suppliedRecentlyUsedItems);

            if (recentlyUsedItems != null)
            {
                // Each recent key stamps the next number on the first cost code with that number,
                // and keys with no match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var costCode in costCodes)
                    {
                        if (costCode.cost_code_no == recentlyUsedItem)
                        {
                            costCode.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }

            return costCodes;
        }

        /// <summary>
        /// Returns the cost code numbers that pass the role's filter rows. Filters are narrowed to
        /// those with no job or with this job. A job filter wins unless its method is UseDefault;
        /// in that case, the first filter with a blank JobID is used. IncludeAllExcept removes
        /// listed codes. IncludeOnly keeps only listed codes, and keeps none when its list is
        /// empty. Any other method, or no usable filter, returns every code. For example, codes
        /// 100, 200 and 300 with an IncludeAllExcept list of 200 give 100 and 300.
        /// </summary>
        public List<string> FilterCostCodes(List<DomainModel.Cas.CostCodes> costCodesUnfiltered, List<JobCostCodeFilter> jobCostCodeFiltersUnfiltered, CompanySetting companySettings, string jobCostCodeMethod, string jobNo, string phaseNo)
        {
            // Starts from every input code number; this list is returned unchanged when no filter
            // applies.
            var costCodesFilteredList = costCodesUnfiltered.Select(c => c.cost_code_no).ToList();
            // Keeps filters with no JobID or with a JobID that matches jobNo when trimmed and
            // compared case-insensitively. A null jobNo matches no JobID.
            var costCodeFilters = jobCostCodeFiltersUnfiltered.Where(x =>
            {
                if (x.JobID != null)
                {
                    if (x.JobID != null && x.JobID.Trim() != "" && x.JobID.Trim().Equals(jobNo?.Trim(), System.StringComparison.OrdinalIgnoreCase) == false)
                    {
                        return false;
                    }
                }
                return true;
            }).ToList();

            if (costCodeFilters.Any())
            {
                // Only a filter whose trimmed JobID equals the trimmed job number, ignoring case,
                // counts as job-specific.
                JobCostCodeFilter jobCostCodeFilter = costCodeFilters.FirstOrDefault(j => j.JobID != null && j.JobID.Trim().Equals(jobNo?.Trim(), System.StringComparison.OrdinalIgnoreCase));
                if (jobCostCodeFilter == null || (jobCostCodeFilter != null && jobCostCodeFilter.JobCostFilterMethod == (int)AppConfigurationFL.FilterMethod.UseDefault))
                {
                    // Blank-JobID filters act as the role default, and the first one found is
                    // used.
                    jobCostCodeFilter = costCodeFilters.FirstOrDefault(j => string.IsNullOrWhiteSpace(j.JobID));
                }

                // With no usable filter, the list stays unfiltered.
                if (jobCostCodeFilter == null)
                {
                    return costCodesFilteredList;
                }
                // Codes are trimmed before they are compared with the parsed entries, so padded
                // cost_code_no values still match.
                var filterListArray = UtilityService.ParseStringifiedArray(jobCostCodeFilter.JobCostFilterList);

                if (jobCostCodeFilter.JobCostFilterMethod == (int)AppConfigurationFL.FilterMethod.IncludeAllExcept)
                {
                    //Method 1 -- Show cost codes that are NOT listed in the list.
                    if (filterListArray.Count() > 0)
                    {
                        costCodesFilteredList = costCodesFilteredList.Where(j => filterListArray.Contains(j.Trim()) == false).ToList();
                    }
                }
                else if (jobCostCodeFilter.JobCostFilterMethod == (int)AppConfigurationFL.FilterMethod.IncludeOnly)
                {
                    //Method 2 -- Show ONLY cost codes that are listed in the list
                    if (filterListArray.Count() > 0)
                    {
                        costCodesFilteredList = costCodesFilteredList.Where(j => filterListArray.Contains(j.Trim())).ToList();
                    }
                    else
                    {
                        costCodesFilteredList = new List<string>();
                    }
                }
            }

            return costCodesFilteredList ?? new List<string>();
        }
        #endregion

        #region Earn Codes
        /// <summary>
        /// Takes the earn codes from GetEarnCodesAsync with the same filtering. It keeps only those
        /// whose flag, uppercased and trimmed, is the additional or the non-monetary fringe type.
        /// No extra sort is done, so the earn_type_no order from GetEarnCodesAsync is kept.
        /// </summary>
        public async Task<List<EarnCodes>> GetAdditionalOrNonMonetaryEarnCodesAsync(bool isFiltered = true)
        {
            List<EarnCodes> filteredCodes = new List<EarnCodes>();
            List<EarnCodes> earnCodes = await GetEarnCodesAsync(isFiltered);
            if (earnCodes != null && earnCodes.Any())
            {
                foreach (EarnCodes earnCode in earnCodes)
                {
                    if (earnCode.earn_type_flag?.ToUpper().Trim() == FLBusinessHelper.EARN_CODE_TYPE_ADDITIONAL ||
                        earnCode.earn_type_flag?.ToUpper().Trim() == FLBusinessHelper.EARN_CODE_TYPE_NON_MONETARY_FRINGE)
                    {
                        filteredCodes.Add(earnCode);
                    }
                }
            }
            return filteredCodes;
        }

        /// <summary>
        /// Loads the company's non-deleted earn codes, leaving out flags A and F when isClockIn is
        /// set. When filtering is on, it then applies the company earn code filter. A filter with
        /// HasEarnCodesFiltered set and an empty list returns an empty list at once, skipping
        /// recent numbering. Otherwise, matching codes get RecentlyUsedOrder and the list is sorted
        /// by earn_type_no.
        /// </summary>
        public async Task<List<EarnCodes>> GetEarnCodesAsync(bool filtered = true, bool isClockIn = false, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            List<EarnCodes> earnCodesList = new List<EarnCodes>();
            if (isClockIn)
            {
                // A null result from the database layer becomes an empty list, so the count checks
                // below never see null.
                earnCodesList = await _dbOperations.GetAsync<EarnCodes>(o => o.company_no == UserInfo.CompanyNo && o.earn_type_flag != "A" && o.earn_type_flag != "F" && o.IsDeleted == false)
                    ?? new List<EarnCodes>();
            }
            else
            {
                earnCodesList = await _dbOperations.GetAsync<EarnCodes>(o => o.company_no == UserInfo.CompanyNo && o.IsDeleted == false)
                    ?? new List<EarnCodes>();
            }

            if (filtered && earnCodesList.Count > 0)
            {
                CompanyFilter companyFilters = await _settingsBusiness.GetCompanyFiltersAsync();

                if (companyFilters != null && companyFilters.HasEarnCodesFiltered)
                {
                    var filterListArray = UtilityService.ParseStringifiedArray(companyFilters.EarnCodesFilterList);

                    if (filterListArray.Count() > 0)
                    {
                        // A non-empty list acts as an include-only list, matched against the
                        // trimmed earn_type_no.
                        earnCodesList = earnCodesList.Where(cc => filterListArray.Contains(cc.earn_type_no.Trim())).ToList();
                    }
                    else
                    {
                        return new List<EarnCodes>();
                    }
                }
            }

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(EarnCodes), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var earnCode in earnCodesList)
                    {
                        if (earnCode.earn_type_no == recentlyUsedItem)
                        {
                            earnCode.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return earnCodesList.OrderBy(o => o.earn_type_no).ToList();
        }
        #endregion

        /// <summary>
        /// Returns at most MAX_RECENTLY_USED_ITEMS rows that a lookup has stamped, lowest
        /// RecentlyUsedOrder first; rows with an order of 0 or less are left out.
        /// </summary>
        public IEnumerable<T> GetRecentlyUsed<T>(IEnumerable<T> resourceList) where T : Domain.Library.Contracts.IRecentlyUsedItems
        {
            return resourceList
                .Where(r => r.RecentlyUsedOrder > 0)
                .OrderBy(o => o.RecentlyUsedOrder)
                .Take(FLBusinessHelper.MAX_RECENTLY_USED_ITEMS);
        }
    }
}
