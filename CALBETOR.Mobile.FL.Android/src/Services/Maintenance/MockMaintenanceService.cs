/*
 * Serves maintenance lookup data (employees, jobs, phases, cost codes, earn codes, units and
 * similar records) from fourteen in-memory lists that the constructor creates empty and no member
 * of this class fills. Each list method hands back its field's list as an already completed task.
 * Each "ByNo" method awaits the matching list method and takes the first entry whose number
 * matches without regard to case, so it returns null while the list is empty. Initialization,
 * authorization and termination calls do nothing, so callers may invoke them in any order or not
 * at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.AppConfigurationFL;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Android.Services.Maintenance
{
    /// <summary>
    /// Implements IMaintenanceService entirely in memory, with no database or network access, so
    /// every async member finishes synchronously.
    /// </summary>
    public class MockMaintenanceService : IMaintenanceService
    {
        /// <summary>
        /// Each field holds one list instance for the life of the service, and every getter returns
        /// that same instance, so an item a caller adds to a returned list is seen by later
        /// lookups.
        /// </summary>
        List<Employees> _employees;
        List<Trades> _trades;
        List<EarnCodes> _earnCodes;
        List<Shifts> _shifts;
        List<CasEquipment> _equipment;
        List<Jobs> _jobs;
        List<CostCodes> _costCodes;
        List<Phases> _phases;
        List<Vendors> _vendors;
        List<Warehouses> _warehouses;
        List<Items> _items;
        List<UnitsOfMeasure> _units;
        List<NoteCategories> _noteCategories;
        List<NotePriorities> _notePriorities;

        /// <summary>
        /// Creates every list empty, so lookups return null and list calls return zero items until
        /// a caller adds entries to a list it obtained from a getter.
        /// </summary>
        public MockMaintenanceService()
        {
            _employees = new List<Employees>();
            _trades = new List<Trades>();
            _earnCodes = new List<EarnCodes>();
            _shifts = new List<Shifts>();
            _equipment = new List<CasEquipment>();
            _jobs = new List<Jobs>();
            _costCodes = new List<CostCodes>();
            _phases = new List<Phases>();
            _vendors = new List<Vendors>();
            _warehouses = new List<Warehouses>();
            _items = new List<Items>();
            _units = new List<UnitsOfMeasure>();
            _noteCategories = new List<NoteCategories>();
            _notePriorities = new List<NotePriorities>();
        }

        /// <summary>
        /// There is nothing to release, because the service holds only in-memory lists.
        /// </summary>
        public void Terminate()
        {

        }

        /// <summary>
        /// The match is ordinal and ignores case, so "e100" finds an entry numbered "E100"; a null
        /// employeeNo matches nothing, and when numbers repeat the earliest entry wins.
        /// </summary>
        public async Task<Employees> GetEmployeeByNoAsync(String employeeNo)
        {

            var list = await GetEmployeesAsync();
            var emp = list.FirstOrDefault(x => x.employee_no.Equals(employeeNo, StringComparison.OrdinalIgnoreCase));

            return emp;
        }

        public async Task<Trades> GetTradeByNoAsync(String tradeNo)
        {
            var list = await GetTradesAsync();
            var trade = list.FirstOrDefault(x => x.trade_no.Equals(tradeNo, StringComparison.OrdinalIgnoreCase));

            return trade;
        }

        /// <summary>
        /// isClockIn and filter are forwarded, but GetEarnCodesAsync ignores both, so the result is
        /// the same for every flag combination.
        /// </summary>
        public async Task<EarnCodes> GetEarnCodeByNoAsync(String earnCodeNo, bool isClockIn = false, bool filter = true)
        {
            var list = await GetEarnCodesAsync(isClockIn, filter);
            var earn = list.FirstOrDefault(x => x.earn_type_no.Equals(earnCodeNo, StringComparison.OrdinalIgnoreCase));

            return earn;
        }

        public async Task<Shifts> GetShiftByNoAsync(String shiftNo)
        {
            var list = await GetShiftsAsync();
            var shift = list.FirstOrDefault(x => x.shift_no.Equals(shiftNo, StringComparison.OrdinalIgnoreCase));

            return shift;
        }

        public async Task<CasEquipment> GetEquipmentByNoAsync(String equipmentNo)
        {
            var list = await GetEquipmentAsync();
            var equipment = list.FirstOrDefault(x => x.equipment_no.Equals(equipmentNo, StringComparison.OrdinalIgnoreCase));

            return equipment;
        }

        /// <summary>
        /// filter is accepted only to match the interface; the search always covers the whole job
        /// list.
        /// </summary>
        public async Task<Jobs> GetJobByNoAsync(String jobNo, bool filter = true)
        {
            var list = await GetJobsAsync();
            var job = list.FirstOrDefault(x => x.job_no.Equals(jobNo, StringComparison.OrdinalIgnoreCase));

            return job;
        }

        /// <summary>
        /// jobNo, phaseNo and filter are passed on, but the list that comes back is the full cost
        /// code list, so only costCodeNo narrows the result.
        /// </summary>
        public async Task<CostCodes> GetCostCodeByNoAsync(String jobNo, String phaseNo, string costCodeNo, bool filter = true)
        {
            var list = await GetCostCodesAsync(jobNo, phaseNo, filter);
            var costCode = list.FirstOrDefault(x => x.cost_code_no.Equals(costCodeNo, StringComparison.OrdinalIgnoreCase));

            return costCode;
        }

        /// <summary>
        /// jobNo does not restrict the search, because GetPhasesAsync returns every phase whatever
        /// job is given.
        /// </summary>
        public async Task<Phases> GetPhaseByNoAsync(String jobNo, String phaseNo, bool filter = true)
        {
            var list = await GetPhasesAsync(jobNo, filter);
            var phase = list.FirstOrDefault(x => x.phase_no.Equals(phaseNo, StringComparison.OrdinalIgnoreCase));

            return phase;
        }

        public async Task<UnitsOfMeasure> GetUnitOfMeasureByNoAsync(String unitOfMeasureNo)
        {
            var list = await GetUnitsOfMeasureAsync();
            var uom = list.FirstOrDefault(x => x.unit_no.Equals(unitOfMeasureNo, StringComparison.OrdinalIgnoreCase));

            return uom;
        }

        public async Task<NoteCategories> GetNoteCategoriesByNoAsync(String categoryNo)
        {
            var list = await GetNoteCategoriesAsync();
            var category = list.FirstOrDefault(x => x.note_category_no.Equals(categoryNo, StringComparison.OrdinalIgnoreCase));

            return category;
        }

        public async Task<NotePriorities> GetNotePrioritiesByNoAsync(String priorityNo)
        {
            var list = await GetNotePrioritiesAsync();
            var priority = list.FirstOrDefault(x => x.note_priority_no.Equals(priorityNo, StringComparison.OrdinalIgnoreCase));

            return priority;
        }


        /// <summary>
        /// Task.FromResult wraps the field itself rather than a copy, so the caller receives the
        /// live list.
        /// </summary>
        public async Task<List<Employees>> GetEmployeesAsync()
        {
            return await Task.FromResult(_employees);
        }

        public async Task<List<Jobs>> GetJobsAsync()
        {
            return await Task.FromResult(_jobs);
        }

        public async Task<List<Trades>> GetTradesAsync()
        {
            return await Task.FromResult(_trades);
        }

        /// <summary>
        /// Both flags are ignored, and the full earn code list is returned.
        /// </summary>
        public async Task<List<EarnCodes>> GetEarnCodesAsync(bool isClockIn = false, bool filter = true)
        {
            return await Task.FromResult(_earnCodes);
        }

        public async Task<List<Shifts>> GetShiftsAsync()
        {
            return await Task.FromResult(_shifts);
        }

        public async Task<List<CasEquipment>> GetEquipmentAsync()
        {
            return await Task.FromResult(_equipment);
        }

        /// <summary>
        /// jobNo and filter have no effect, and every stored phase is returned.
        /// </summary>
        public async Task<List<Phases>> GetPhasesAsync(String jobNo, bool filter = true)
        {
            return await Task.FromResult(_phases);
        }

        public async Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync()
        {
            return await Task.FromResult(_units);
        }

        public async Task<List<NoteCategories>> GetNoteCategoriesAsync()
        {
            return await Task.FromResult(_noteCategories);
        }

        public async Task<List<NotePriorities>> GetNotePrioritiesAsync()
        {
            return await Task.FromResult(_notePriorities);
        }


        public async Task<List<Vendors>> GetVendorsAsync()
        {
            return await Task.FromResult(_vendors);
        }

        public async Task<List<Warehouses>> GetWarehousesAsync()
        {
            return await Task.FromResult(_warehouses);
        }

        /// <summary>
        /// The phase default assigned below is not passed to anything, so the same full cost code
        /// list comes back for any job or phase.
        /// </summary>
        public async Task<List<CostCodes>> GetCostCodesAsync(String jobNo, String phaseNo, Boolean filter = true)
        {
            if (String.IsNullOrEmpty(phaseNo))
            {
                phaseNo = "         1";
            }

            return await Task.FromResult(_costCodes);
        }


        /// <summary>
        /// jobNo does not filter, so every stored item is returned.
        /// </summary>
        public async Task<List<Items>> GetItemsAsync(String jobNo)
        {
            return await Task.FromResult(_items);
        }

        /// <summary>
        /// itemNo and source are ignored, and this overload returns the same unit list as the
        /// parameterless one.
        /// </summary>
        public async Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync(String itemNo, TransactionSource source)
        {
            return await Task.FromResult(_units);
        }

        /// <summary>
        /// Takes the first three entries in enumeration order instead of ranking them by use, so a
        /// five-item list yields its first three and a two-item list yields both; a null list
        /// throws ArgumentNullException.
        /// </summary>
        public List<T> GetRecentlyUsed<T>(IEnumerable<T> resourceList) where T : IRecentlyUsedItems
        {
            return resourceList.Take(3).ToList();
        }

        /// <summary>
        /// Returns true only for "T", "W" or "O" in either case, so "w" gives true and "A" gives
        /// false; a null earnType throws NullReferenceException.
        /// </summary>
        public Boolean IsEarnTypeHours(String earnType)
        {
            return earnType.Equals("T", StringComparison.OrdinalIgnoreCase) || earnType.Equals("W", StringComparison.OrdinalIgnoreCase)
            || earnType.Equals("O", StringComparison.OrdinalIgnoreCase);

        }

        /// <summary>
        /// Returns true only for "A" or "F" in either case, so no code counts as both hours and
        /// amount; a null earnType throws.
        /// </summary>
        public Boolean IsEarnTypeAmount(String earnType)
        {

            return earnType.Equals("A", StringComparison.OrdinalIgnoreCase) || earnType.Equals("F", StringComparison.OrdinalIgnoreCase);

        }

        /// <summary>
        /// This overload takes its two arguments in the reverse order of the other GetPhasesAsync,
        /// and it too returns every stored phase whatever its arguments.
        /// </summary>
        public async Task<List<Phases>> GetPhasesAsync(Boolean filtered, String jobNo)
        {
            return await Task.FromResult(_phases);
        }

        /// <summary>
        /// Completes at once without using dBOperations, so no lists are loaded from storage.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            await Task.FromResult(true);
        }

        /// <summary>
        /// The auth model is neither stored nor used, because no lookup here depends on it.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {

        }
    }
}
