/*
 * Lists the company's active employees with the descriptions of their default earn code,
 * equipment, trade, shift and cost code. The list is narrowed by company settings and role
 * filters. Employees with an open timecard for the signed-in user are marked, and rows are
 * numbered by recent use. The public overloads all go through the private GetEmployeesAsync, which
 * builds SQL with BuildEmployeesQuery, runs it, and then filters and annotates the rows in memory.
 * Three count methods run plain COUNT(*) queries against single local tables.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public partial class MaintenanceBusiness
    {
        /// <summary>
        /// Each employee is LEFT JOINed to the lookup tables by number. IfNull turns a missing
        /// lookup into an empty string, so the employee row is still returned. The shift number
        /// comes back under the default_shift name. The cost code join also requires the same
        /// company and a non-deleted cost code. Only employees of the user's company that are
        /// neither terminated nor deleted are selected.
        /// </summary>
        private string BuildEmployeesQuery(List<string> employeeNos)
        {
            var employeesTable = nameof(Employees);
            var earnCodesTable = nameof(EarnCodes);
            var equipmentTable = nameof(CasEquipment);
            var tradesTable = nameof(Trades);
            var shiftsTable = nameof(Shifts);
            var costCodesTable = nameof(CostCodes);

            var query =
                $@"
                SELECT DISTINCT {employeesTable}.{nameof(Employees.company_no)},
                       {employeesTable}.{nameof(Employees.employee_no)},
                       {employeesTable}.{nameof(Employees.employee_id)},
                       {employeesTable}.{nameof(Employees.first_name)},
                       {employeesTable}.{nameof(Employees.middle_initial)},
                       {employeesTable}.{nameof(Employees.last_name)},
                       {employeesTable}.{nameof(Employees.hourly_or_salary)},
                       {employeesTable}.{nameof(Employees.security_access)},
                       {employeesTable}.{nameof(Employees.hrs_req_sal_flag)},
                       {employeesTable}.{nameof(Employees.date_terminated)},
                       {employeesTable}.{nameof(Employees.IsSelected)},
                       {employeesTable}.{nameof(Employees.employee_full_description)},
                       {employeesTable}.{nameof(Employees.UpdateDate)},
                       {employeesTable}.{nameof(Employees.IsSynced)},
                       {employeesTable}.{nameof(Employees.ID)},
                       {employeesTable}.{nameof(Employees.IsDeleted)},
                       IfNull({earnCodesTable}.{nameof(EarnCodes.earn_type_no)}, '') as {nameof(EarnCodes.earn_type_no)},
                       IfNull({earnCodesTable}.{nameof(EarnCodes.earn_type_flag)}, '') as {nameof(EarnCodes.earn_type_flag)},
                       IfNull({earnCodesTable}.{nameof(EarnCodes.earn_code_full_description)}, '') as {nameof(EarnCodes.earn_code_full_description)},
                       IfNull({equipmentTable}.{nameof(CasEquipment.equipment_no)}, '') as {nameof(CasEquipment.equipment_no)}, 
                       IfNull({equipmentTable}.{nameof(CasEquipment.equipment_full_description)}, '') as {nameof(CasEquipment.equipment_full_description)}, 
                       IfNull({tradesTable}.{nameof(Trades.trade_no)}, '') as {nameof(Trades.trade_no)}, 
                       IfNull({tradesTable}.{nameof(Trades.trade_full_description)}, '') as {nameof(Trades.trade_full_description)}, 
                       IfNull({shiftsTable}.{nameof(Shifts.shift_no)}, '') as {nameof(Employees.default_shift)}, 
                       IfNull({shiftsTable}.{nameof(Shifts.shift_full_description)}, '') as {nameof(Shifts.shift_full_description)}, 
                       IfNull({costCodesTable}.{nameof(CostCodes.cost_code_no)}, '') as {nameof(CostCodes.cost_code_no)}, 
                       IfNull({costCodesTable}.{nameof(CostCodes.cost_code_full_description)}, '') as {nameof(CostCodes.cost_code_full_description)}
                FROM {employeesTable} 
                LEFT JOIN {earnCodesTable} ON {earnCodesTable}.{nameof(EarnCodes.earn_type_no)} = {employeesTable}.{nameof(Employees.earn_type_no)}
                LEFT JOIN {equipmentTable} ON {equipmentTable}.{nameof(CasEquipment.equipment_no)} = {employeesTable}.{nameof(Employees.equipment_no)}
                LEFT JOIN {tradesTable} ON {tradesTable}.{nameof(Trades.trade_no)} = {employeesTable}.{nameof(Employees.trade_no)}
                LEFT JOIN {shiftsTable} ON {shiftsTable}.{nameof(Shifts.shift_no)} = {employeesTable}.{nameof(Employees.default_shift)}
                LEFT JOIN {costCodesTable} ON {costCodesTable}.{nameof(CostCodes.cost_code_no)} = {employeesTable}.{nameof(Employees.cost_code_no)} AND
                {costCodesTable}.{nameof(CostCodes.company_no)} = {employeesTable}.{nameof(Employees.company_no)} 
                AND {costCodesTable}.{nameof(CostCodes.IsDeleted)} = 0
                WHERE {employeesTable}.{nameof(Employees.company_no)} = {UserInfo.CompanyNo} AND {employeesTable}.{nameof(Employees.IsTerminated)} = 0
                AND {employeesTable}.{nameof(Employees.IsDeleted)} = 0";

            // A null or empty list adds no condition. One number uses equality, and several use IN
            // with each value quoted and escaped; for example, A1 and B'2 give IN ('A1','B''2').
            if (employeeNos != null && employeeNos.Any())
            {
                if (employeeNos.Count == 1)
                {
                    query += " AND " + employeesTable + "." + nameof(Employees.employee_no) + " = '" + EscapeSqlLiteral(employeeNos.First()) + "'";
                }
                else
                {
                    query += " AND " + employeesTable + "." + nameof(Employees.employee_no) + " IN ('" + string.Join("','", employeeNos.Select(EscapeSqlLiteral)) + "')";
                }
            }

            return query;
        }

        /// <summary>
        /// Company settings apply even when filtered is false. Role filters apply only when
        /// filtered is true and rows remain. An IncludeOnly role filter with an empty list returns
        /// an empty list at once, skipping the clocked-in marking and recent numbering.
        /// </summary>
        private async Task<List<Employees>> GetEmployeesAsync(bool filtered = true, List<string> employeeNos = null, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            var query = BuildEmployeesQuery(employeeNos);

            var employeesList = await _dbOperations.QueryAsync<Employees>(query);

            var companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            if (companySettings != null)
            {
                // Hiding salaried employees keeps only rows whose hourly_or_salary is exactly H.
                if (companySettings.ShowSalariedEmployees == false)
                {
                    employeesList = employeesList.Where(ep => ep.hourly_or_salary.Equals("H")).ToList();
                }

                // Hiding secured employees drops rows whose security_access is exactly Y.
                if (companySettings.ShowSecuredEmployees == false)
                {
                    employeesList = employeesList.Where(ep => ep.security_access.Equals("Y") == false).ToList();
                }
            }

            if (filtered && employeesList.Count > 0)
            {
                var roleFilters = await _settingsBusiness.GetRoleFiltersAsync();

                // With no role filter, or with IncludeAll, the list is left as it is.
                if (roleFilters != null && roleFilters.EmployeeFilterMethod != (int)AppConfigurationFL.EmployeeFilterMethod.IncludeAll)
                {
                    if (roleFilters.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.SelfEntryOnly)
                    {
                        // Self entry keeps only rows whose employee_id equals the user's
                        // EmployeeNo.
                        employeesList = employeesList.Where(em => em.employee_id == UserInfo.EmployeeNo)?.ToList();
                    }
                    else
                    {
                        var filterListArray = UtilityService.ParseStringifiedArray(roleFilters.EmployeeFilterList);
                        // An empty list under IncludeAllExcept excludes nothing, and the list
                        // falls through unchanged.
                        if (filterListArray.Count() > 0)
                        {
                            if (roleFilters.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.IncludeAllExcept)
                            {
                                //Method 1 -- Show employees who are NOT listed in the list.
                                employeesList = employeesList.Where(em => filterListArray.Contains(em.employee_no.Trim()) == false)?.ToList();
                            }
                            else if (roleFilters.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.IncludeOnly)
                            {
                                //Method 2 -- Show ONLY employees who are listed in the list
                                employeesList = employeesList.Where(em => filterListArray.Contains(em.employee_no.Trim()))?.ToList();
                            }
                        }
                        else
                        {
                            if (roleFilters.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.IncludeOnly)
                            {
                                return new List<Employees>();
                            }
                        }
                    }
                }
            }

            #region Determine Employee that are already clocked in and mark them appropriately
            // Open timecards are those that have started, have no stop time, and are neither
            // deleted nor submitted. They are fetched once and then checked per employee.
            var timecardFilter = PredicateBuilder.True<DomainModel.CloudStorage.Timecard>();
            timecardFilter = timecardFilter.And(cc =>
                cc.StartTime > System.DateTime.MinValue && cc.StopTime == null && cc.IsDeleted == false && cc.IsSubmitted == false);
            var clockedInTimecards = await _dbOperations.GetAsync<DomainModel.CloudStorage.Timecard>(timecardFilter);

            employeesList = employeesList
            .Select(e =>
            {
                // An employee is flagged only through a timecard whose UserNo equals the signed-in
                // user's UserName. The same employee on another user's timecard is not flagged.
                e.isClockedIn = clockedInTimecards.Any(t => t.EmployeeNo == e.employee_no && t.UserNo == UserInfo.UserName);
                return e;
            })
            .ToList();
            #endregion

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<DomainModel.CloudStorage.RecentlyUsedItem>();
            var recentlyUsedItems = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Employees), UserInfo, suppliedRecentlyUsedItems);
            if (recentlyUsedItems != null)
            {
                // Each recent key numbers only the first employee with that employee_no; keys with
                // no match use no number.
                int recentlyUsedOrder = 1;
                foreach (var recentlyUsedItem in recentlyUsedItems)
                {
                    foreach (var employee in employeesList)
                    {
                        if (employee.employee_no == recentlyUsedItem)
                        {
                            employee.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }
            return employeesList.OrderBy(o => o.employee_no).ToList();
        }

        //Returns employee counts (from local DB)
        public async Task<int> GetEmployeesCount()
        {
            // Counts every Employees row, with no company, deleted or terminated condition.
            var employeesTable = nameof(Employees);

            var query = $"SELECT COUNT(*) FROM {employeesTable}";

            var employeesCount = await _dbOperations.ExecuteScalarAsync(query);
            return employeesCount;
        }

        //Returns timecard counts (from local DB)
        public async Task<int> GetTimecardsCount()
        {
            // Counts every Timecard row, with no company or deleted condition.
            var timecardTable = nameof(Timecard);

            var query = $"SELECT COUNT(*) FROM {timecardTable}";

            var timecardCount = await _dbOperations.ExecuteScalarAsync(query);
            return timecardCount;
        }

        //Returns job counts (from local DB)
        public async Task<int> GetJobsCount()
        {
            // Counts every Jobs row, with no company or deleted condition.
            var jobTable = nameof(Jobs);
            var query = $"SELECT COUNT(*) FROM {jobTable}";

            var jobCount = await _dbOperations.ExecuteScalarAsync(query);
            return jobCount;
        }

        /// <summary>
        /// Public overload with no employee number restriction.
        /// </summary>
        public async Task<List<Employees>> GetEmployeesAsync(bool filtered = true, IEnumerable<DomainModel.CloudStorage.RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            return await GetEmployeesAsync(filtered, null, suppliedRecentlyUsedItems);
        }

        /// <summary>
        /// Filtering is always on here, so this returns null both for an unknown number and for an
        /// employee the company or role filters hide.
        /// </summary>
        public async Task<Employees> GetEmployeeByEmployeeNoAsync(string employeeNo)
        {
            return (await GetEmployeesAsync(true, new List<string>() { employeeNo })).FirstOrDefault();
        }

        /// <summary>
        /// A null or empty list returns every visible employee, because the query then adds no
        /// number condition.
        /// </summary>
        public async Task<List<Employees>> GetEmployeeByEmployeeNoListAsync(List<string> employeeNos)
        {
            return await GetEmployeesAsync(true, employeeNos);
        }
    }
}
