/*
 * Wraps a lazily created MaintenanceBusiness to serve lookup lists to the Android app, such as
 * employees, jobs, earn codes, cost codes, items and units of measure, and logs failures instead
 * of rethrowing them. InitializeAsync must run first to build the business object from a
 * DBOperations, and Terminate drops it so that a later InitializeAsync builds a new one. Each list
 * method starts from an empty list and awaits the business call inside a try block. On any
 * exception it logs a localized message with the method name and arguments, then returns that
 * empty list. Most single-item GetXByNoAsync methods load a full list through those methods and
 * return the first case-insensitive key match, so a failed load yields null rather than an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.AppConfigurationFL;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Android.Services.Maintenance
{
    public class MaintenanceService : IMaintenanceService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync completes and again after Terminate. List methods called
        /// while it is null hit a NullReferenceException inside their try block, log it and return
        /// an empty list.
        /// </summary>
        private MaintenanceBusiness _maintenanceBusiness;
        private ILogService _logService;

        public MaintenanceService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Builds the business object only when none exists. Repeated calls keep the first instance
        /// and ignore any different dBOperations passed later.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_maintenanceBusiness == null)
                _maintenanceBusiness = await MaintenanceBusiness.Factory(dBOperations);
        }

        /// <summary>
        /// Does nothing before InitializeAsync or after Terminate, so the auth model must be set
        /// after initialization to reach the business layer.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_maintenanceBusiness != null)
                _maintenanceBusiness.SetAuthModel(authModel);
        }

        /// <summary>
        /// Only clears the reference. Later calls behave as uninitialized until InitializeAsync
        /// runs again and creates a fresh instance through Factory.
        /// </summary>
        public void Terminate()
        {
            _maintenanceBusiness = null;
        }

        /// <summary>
        /// Loads every employee and compares employee_no ignoring case, so "e01" matches "E01". It
        /// returns null both when nothing matches and when the load failed and yielded an empty
        /// list.
        /// </summary>
        public async Task<Employees> GetEmployeeByNoAsync(string employeeNo)
        {
            var employees = await GetEmployeesAsync();
            return employees.FirstOrDefault(x => x.employee_no.Equals(employeeNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<Trades> GetTradeByNoAsync(string tradeNo)
        {
            var trades = await GetTradesAsync();
            return trades.FirstOrDefault(x => x.trade_no.Equals(tradeNo, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The isClockIn and filter flags go to GetEarnCodesAsync. A code that those flags exclude
        /// from the list is therefore not found here, even if it exists.
        /// </summary>
        public async Task<EarnCodes> GetEarnCodeByNoAsync(string earnCodeNo, bool isClockIn = false, bool filter = true)
        {
            var earnCodes = await GetEarnCodesAsync(isClockIn, filter);
            return earnCodes.FirstOrDefault(x => x.earn_type_no.Equals(earnCodeNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<Shifts> GetShiftByNoAsync(string shiftNo)
        {
            var shifts = await GetShiftsAsync();
            return shifts.FirstOrDefault(x => x.shift_no.Equals(shiftNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<CasEquipment> GetEquipmentByNoAsync(string equipmentNo)
        {
            var equipment = await GetEquipmentAsync();
            return equipment.FirstOrDefault(x => x.equipment_no.Equals(equipmentNo, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Unlike the other single lookups, this passes jobNo to the business call and takes the
        /// first result without comparing job numbers here. Which job is returned depends on how
        /// GetJobsAsync applies that argument, and an exception yields null.
        /// </summary>
        public async Task<Jobs> GetJobByNoAsync(string jobNo, bool filter = true)
        {
            var jobs = new List<Jobs>();
            try
            {
                jobs = await _maintenanceBusiness.GetJobsAsync(filter, jobNo, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_GetJob_ErrorRetrievingJob), "MaintenanceService.GetJobByNoAsync", ex, jobNo);
            }
            return jobs.FirstOrDefault();
        }

        /// <summary>
        /// Cost codes are loaded for the given job and phase before matching cost_code_no. A null
        /// or empty phaseNo is replaced with the fixed default phase inside GetCostCodesAsync.
        /// </summary>
        public async Task<CostCodes> GetCostCodeByNoAsync(string jobNo, string phaseNo, string costCodeNo, bool filter = true)
        {
            var costCodes = await GetCostCodesAsync(jobNo, phaseNo, filter);
            return costCodes.FirstOrDefault(x => x.cost_code_no.Equals(costCodeNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<Phases> GetPhaseByNoAsync(string jobNo, string phaseNo, bool filter = true)
        {
            var phases = await GetPhasesAsync(jobNo, filter);
            return phases.FirstOrDefault(x => x.phase_no.Equals(phaseNo, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Searches the list from the parameterless GetUnitsOfMeasureAsync overload, not a list
        /// scoped to an item.
        /// </summary>
        public async Task<UnitsOfMeasure> GetUnitOfMeasureByNoAsync(string unitOfMeasureNo)
        {
            var unitsOfMeasure = await GetUnitsOfMeasureAsync();
            return unitsOfMeasure.FirstOrDefault(x => x.unit_no.Equals(unitOfMeasureNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<NoteCategories> GetNoteCategoriesByNoAsync(string categoryNo)
        {
            var noteCategories = await GetNoteCategoriesAsync();
            return noteCategories.FirstOrDefault(x => x.note_category_no.Equals(categoryNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<NotePriorities> GetNotePrioritiesByNoAsync(string priorityNo)
        {
            var notePriorities = await GetNotePrioritiesAsync();
            return notePriorities.FirstOrDefault(x => x.note_priority_no.Equals(priorityNo, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Matches on the unit type's Value property rather than a number field. The list comes
        /// from the synchronous GetUnitTypes.
        /// </summary>
        public async Task<UnitType> GetUnitTypeByNoAsync(string unitTypeNo)
        {
            var unitTypes = await GetUnitTypesAsync();
            return unitTypes.FirstOrDefault(x => x.Value.Equals(unitTypeNo, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<List<Employees>> GetEmployeesAsync()
        {
            // This empty list is the fallback result. If the awaited call throws, the assignment
            // never happens, so callers get zero employees instead of an exception.
            var employees = new List<Employees>();
            try
            {
                employees = await _maintenanceBusiness.GetEmployeesAsync(true, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingEmployees), "MaintenanceService.GetEmployeesAsync", ex);
            }
            return employees;
        }

        public async Task<List<Jobs>> GetJobsAsync()
        {
            var jobs = new List<Jobs>();
            try
            {
                // The first argument sits where GetJobByNoAsync passes its filter flag, and here
                // it is fixed to true.
                jobs = await _maintenanceBusiness.GetJobsAsync(true, null, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingJobs), "MaintenanceService.GetJobsAsync", ex);
            }
            return jobs;
        }

        public async Task<List<Trades>> GetTradesAsync()
        {
            var trades = new List<Trades>();
            try
            {
                trades = await _maintenanceBusiness.GetTradesAsync(null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingTrades), "MaintenanceService.GetTradesAsync", ex);
            }
            return trades;
        }

        public async Task<List<EarnCodes>> GetEarnCodesAsync(bool isClockIn = false, bool filter = true)
        {
            var earnCodes = new List<EarnCodes>();
            try
            {
                // The business method takes filter first and isClockIn second, the reverse of this
                // method's parameter order, so keep the two aligned when editing.
                earnCodes = await _maintenanceBusiness.GetEarnCodesAsync(filter, isClockIn, null);
            }
            catch (Exception ex)
            {
                // isClockIn is logged as context, but filter is not.
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingEarnCodes), "MaintenanceService.GetEarnCodesAsync", ex, isClockIn);
            }
            return earnCodes;
        }

        public async Task<List<Shifts>> GetShiftsAsync()
        {
            var shifts = new List<Shifts>();
            try
            {
                shifts = await _maintenanceBusiness.GetShiftsAsync(null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingShifts), "MaintenanceService.GetShiftsAsync", ex);
            }
            return shifts;
        }

        public async Task<List<CasEquipment>> GetEquipmentAsync()
        {
            var equipment = new List<CasEquipment>();
            try
            {
                equipment = await _maintenanceBusiness.GetEquipmentAsync(true, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingEquipment), "MaintenanceService.GetEquipmentAsync", ex);
            }
            return equipment;
        }

        public async Task<List<Phases>> GetPhasesAsync(string jobNo, bool filter = true)
        {
            var phases = new List<Phases>();
            try
            {
                // The business call takes filter first and then jobNo. The job number is also
                // logged on failure so the failing query can be identified.
                phases = await _maintenanceBusiness.GetPhasesAsync(filter, jobNo, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingPhases), "MaintenanceService.GetPhasesAsync", ex, jobNo);
            }
            return phases;
        }

        public async Task<List<CostCodes>> GetCostCodesAsync(string jobNo, string phaseNo, bool filter = true)
        {
            // A null or empty phase is replaced by a fixed padded phase string before the query.
            // That substituted value, not the caller's input, is also what gets logged if the call
            // fails.
            if (string.IsNullOrEmpty(phaseNo))
            {
                phaseNo = "         1";
            }

            var costCodes = new List<CostCodes>();
            try
            {
                // The filter argument of this method is forwarded to the business call.
                costCodes = await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, null, filter);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorRetrievingCostCodes), "MaintenanceService.GetCostCodesAsync", ex, jobNo, phaseNo);
            }
            return costCodes;
        }

        public async Task<List<Vendors>> GetVendorsAsync()
        {
            var vendors = new List<Vendors>();
            try
            {
                // Vendors take no filter or key here; only the trailing null argument is passed,
                // as in the other unscoped lists.
                vendors = await _maintenanceBusiness.GetVendorsAsync(null);
            }
            catch (Exception ex)
            {
                // The log message uses a resource key from the vendor flow rather than one of the
                // Maintenance keys used above.
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_GetPOVendors_RetrieveVendors), "MaintenanceService.GetVendorsAsync", ex);
            }
            return vendors;
        }

        public async Task<List<Warehouses>> GetWarehousesAsync()
        {
            var warehouses = new List<Warehouses>();
            try
            {
                warehouses = await _maintenanceBusiness.GetWarehousesAsync(null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_GetScrapOrProfilesWarehouses_RetrieveWarehouses), "MaintenanceService.GetWarehousesAsync", ex);
            }
            return warehouses;
        }

        public async Task<List<Items>> GetItemsAsync(string jobNo)
        {
            var items = new List<Items>();
            try
            {
                // jobNo scopes the item list and is passed to the log as context when retrieval
                // fails.
                items = await _maintenanceBusiness.GetItemsAsync(jobNo, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_RetrieveItem_RetrieveItems), "MaintenanceService.GetItemsAsync", ex, jobNo);
            }
            return items;
        }

        public async Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync(string itemNo, TransactionSource source)
        {
            var units = new List<UnitsOfMeasure>();
            try
            {
                // Passes the item number and transaction source through unchanged and logs both as
                // context if the call throws.
                units = await _maintenanceBusiness.GetUnitsOfMeasureAsync(itemNo, source, null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_RetrieveUnitOfMeasure_RetrieveUnitsOfMeasure), "MaintenanceService.GetUnitsOfMeasureAsync", ex, itemNo, source);
            }
            return units;
        }

        public async Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync()
        {
            var unitsOfMeasure = new List<UnitsOfMeasure>();
            try
            {
                // Passes no item number and the zero value of TransactionSource. Callers get
                // whatever the business layer returns for those inputs, and
                // GetUnitOfMeasureByNoAsync searches this result.
                unitsOfMeasure = await _maintenanceBusiness.GetUnitsOfMeasureAsync(null, default(TransactionSource), null);
            }
            catch (Exception ex)
            {
                // The failure message matches the one in the item-specific overload, but no
                // arguments are logged.
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_RetrieveUnitOfMeasure_RetrieveUnitsOfMeasure), "MaintenanceService.GetUnitsOfMeasureAsync", ex);
            }
            return unitsOfMeasure;
        }
        public async Task<List<NoteCategories>> GetNoteCategoriesAsync()
        {
            var noteCategories = new List<NoteCategories>();
            try
            {
                // Feeds GetNoteCategoriesByNoAsync, which matches note_category_no ignoring case.
                noteCategories = await _maintenanceBusiness.GetNoteCategoriesAsync(null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_GetNote_ErrorRetrievingNoteCategories), "MaintenanceService.GetNoteCategoriesAsync", ex);
            }
            return noteCategories;
        }

        public async Task<List<NotePriorities>> GetNotePrioritiesAsync()
        {
            var notePriorities = new List<NotePriorities>();
            try
            {
                // Feeds GetNotePrioritiesByNoAsync, which matches note_priority_no ignoring case.
                notePriorities = await _maintenanceBusiness.GetNotePrioritiesAsync(null);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_GetNote_ErrorRetrievingNotePriorities), "MaintenanceService.GetNotePrioritiesAsync", ex);
            }
            return notePriorities;
        }

        /// <summary>
        /// Not wrapped in try/catch, so it throws if called before InitializeAsync or after
        /// Terminate. ToList materializes whatever sequence the business layer returns.
        /// </summary>
        public List<T> GetRecentlyUsed<T>(IEnumerable<T> resourceList) where T : IRecentlyUsedItems
        {
            return _maintenanceBusiness.GetRecentlyUsed(resourceList).ToList();
        }

        /// <summary>
        /// Compares against three fixed letters ignoring case, so "t" counts like "T". earnType
        /// must be non-null because Equals is called on it.
        /// </summary>
        public bool IsEarnTypeHours(string earnType)
        {
            return earnType.Equals("T", StringComparison.OrdinalIgnoreCase) || earnType.Equals("W", StringComparison.OrdinalIgnoreCase) || earnType.Equals("O", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The two letters here share none with IsEarnTypeHours, so no code is classed as both. A
        /// code matching neither set returns false from both methods.
        /// </summary>
        public bool IsEarnTypeAmount(string earnType)
        {
            return earnType.Equals("A", StringComparison.OrdinalIgnoreCase) || earnType.Equals("F", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Marked async only so a failure can be logged with await. GetUnitTypes itself runs
        /// synchronously, and an exception from it still falls back to the empty list.
        /// </summary>
        public async Task<List<UnitType>> GetUnitTypesAsync()
        {
            var unitTypes = new List<UnitType>();
            try
            {
                unitTypes = _maintenanceBusiness.GetUnitTypes();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.LOG_Maintenance_ErrorUnitTypes), "MaintenanceService.GetUnitTypesAsync", ex);
            }
            return unitTypes;
        }
    }
}
