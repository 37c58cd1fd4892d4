/*
 * Contract for looking up maintenance records through IBusinessService. Each record kind has a
 * list getter, and most also have a by-number lookup that takes a string key. Phases and cost
 * codes are scoped by job and phase numbers, and items by job number. Several calls take a filter
 * flag that defaults to true. It also declares synchronous helpers: a generic GetRecentlyUsed over
 * IRecentlyUsedItems and two earn type string checks.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.AppConfigurationFL;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Maintenance
{
    public interface IMaintenanceService : IBusinessService
    {
        Task<List<Employees>> GetEmployeesAsync();
        Task<Employees> GetEmployeeByNoAsync(string employeeNo);
        Task<List<Trades>> GetTradesAsync();
        Task<Trades> GetTradeByNoAsync(string tradeNo);
        Task<List<Jobs>> GetJobsAsync();
        Task<Jobs> GetJobByNoAsync(string jobNo, bool filter = true);
        /// <summary>
        /// isClockIn defaults to false and filter defaults to true, the same defaults
        /// GetEarnCodeByNoAsync uses.
        /// </summary>
        Task<List<EarnCodes>> GetEarnCodesAsync(bool isClockIn = false, bool filter = true);
        Task<EarnCodes> GetEarnCodeByNoAsync(string earnCodeNo, bool isClockIn = false, bool filter = true);
        Task<List<Shifts>> GetShiftsAsync();
        Task<Shifts> GetShiftByNoAsync(string shiftNo);
        Task<List<CasEquipment>> GetEquipmentAsync();
        Task<CasEquipment> GetEquipmentByNoAsync(string equipmentNo);
        Task<Phases> GetPhaseByNoAsync(string jobNo, string phaseNo, bool filter = true);
        Task<List<Phases>> GetPhasesAsync(string jobNo, bool filter = true);
        Task<CostCodes> GetCostCodeByNoAsync(string jobNo, string phaseNo, string costCodeNo, bool filter = true);
        Task<List<CostCodes>> GetCostCodesAsync(string jobNo, string phaseNo, bool filter = true);
        Task<UnitsOfMeasure> GetUnitOfMeasureByNoAsync(string unitOfMeasureNo);
        Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync();
        Task<List<Vendors>> GetVendorsAsync();
        Task<List<Warehouses>> GetWarehousesAsync();
        Task<List<Items>> GetItemsAsync(string jobNo);
        /// <summary>
        /// This overload of GetUnitsOfMeasureAsync is narrowed by an item number and a
        /// TransactionSource value.
        /// </summary>
        Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync(string itemNo, TransactionSource source);
        Task<List<NoteCategories>> GetNoteCategoriesAsync();
        Task<NoteCategories> GetNoteCategoriesByNoAsync(string categoryNo);
        Task<List<NotePriorities>> GetNotePrioritiesAsync();
        Task<NotePriorities> GetNotePrioritiesByNoAsync(string priorityNo);
        Task<UnitType> GetUnitTypeByNoAsync(string unitTypeNo);
        Task<List<UnitType>> GetUnitTypesAsync();
        /// <summary>
        /// T is constrained to IRecentlyUsedItems; unlike the lookups, this call is synchronous and
        /// returns a List of T.
        /// </summary>
        List<T> GetRecentlyUsed<T>(IEnumerable<T> resourceList) where T : IRecentlyUsedItems;
        /// <summary>
        /// Both earn type checks take the type as a plain string.
        /// </summary>
        bool IsEarnTypeHours(string earnType);
        bool IsEarnTypeAmount(string earnType);
    }
}
