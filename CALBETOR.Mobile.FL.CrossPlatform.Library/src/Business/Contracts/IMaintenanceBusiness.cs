/*
 * Declares lookups for maintenance data such as phases, cost codes, earn codes, employees,
 * equipment, jobs, items, units of measure, vendors and warehouses, together with three record
 * counts. Most methods are asynchronous and take an optional RecentlyUsedItem sequence that
 * defaults to null. FilterCostCodes, GetUnitTypes, GetRecentlyUsed, SetAuthModel and IsOnline run
 * synchronously. SetAuthModel passes in an AuthModel, and IsOnline returns a bool.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.AppConfigurationFL;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IMaintenanceBusiness
    {
        /// <summary>
        /// The filter flag has no default here and comes first, before jobNo, so callers must pass
        /// both.
        /// </summary>
        Task<List<Phases>> GetPhasesAsync(bool filtered, string jobNo, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        /// <summary>
        /// Unlike GetPhasesAsync, the filter flag comes last and defaults to true, while jobNo and
        /// phaseNo are required.
        /// </summary>
        Task<List<CostCodes>> GetCostCodesAsync(string jobNo, string phaseNo, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null, bool isFiltered = true);
        /// <summary>
        /// Synchronous: it works on lists the caller has already loaded, plus a CompanySetting and
        /// a method string, and returns strings rather than CostCodes objects.
        /// </summary>
        List<string> FilterCostCodes(List<CostCodes> costCodesUnfiltered, List<JobCostCodeFilter> jobCostCodeFiltersUnfiltered, CompanySetting companySettings, string jobCostCodeMethod, string jobNo, string phaseNo);
        Task<List<EarnCodes>> GetAdditionalOrNonMonetaryEarnCodesAsync(bool isFiltered = true);
        /// <summary>
        /// Both flags are optional, with filtered defaulting to true and isClockIn to false.
        /// </summary>
        Task<List<EarnCodes>> GetEarnCodesAsync(bool filtered = true, bool isClockIn = false, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<Employees>> GetEmployeesAsync(bool filtered = true, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<Employees> GetEmployeeByEmployeeNoAsync(string employeeNo);
        Task<List<Employees>> GetEmployeeByEmployeeNoListAsync(List<string> employeeNos);
        Task<List<CasEquipment>> GetEquipmentAsync(bool filtered = true, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<Jobs>> GetJobsAsync(bool filtered = true, string jobNo = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<NoteCategories>> GetNoteCategoriesAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<NotePriorities>> GetNotePrioritiesAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<PriceLevels>> GetPriceLevelsAsync();
        Task<List<Items>> GetItemsAsync(string jobNo = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<ItemPriceLevels>> GetItemPriceLevelsAsync();
        Task<List<Shifts>> GetShiftsAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<Trades>> GetTradesAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        /// <summary>
        /// Both the item number and the TransactionSource are required, so units are always asked
        /// for in the context of one item and source.
        /// </summary>
        Task<List<UnitsOfMeasure>> GetUnitsOfMeasureAsync(string itemNo, TransactionSource transactionSource, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        List<UnitType> GetUnitTypes();
        Task<List<Vendors>> GetVendorsAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<List<Warehouses>> GetWarehousesAsync(IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);

        Task<int> GetEmployeesCount();
        Task<int> GetTimecardsCount();
        Task<int> GetJobsCount();
        /// <summary>
        /// Generic over any type implementing IRecentlyUsedItems: it takes the list to process and
        /// returns a sequence of the same type, without a Task.
        /// </summary>
        IEnumerable<T> GetRecentlyUsed<T>(IEnumerable<T> resourceList) where T : IRecentlyUsedItems;
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}
