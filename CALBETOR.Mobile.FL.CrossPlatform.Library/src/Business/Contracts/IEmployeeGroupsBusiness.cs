/*
 * Contract for employee groups: listing groups as view models, optionally narrowed by group IDs
 * and employees or given a supplied recently-used list, reading one group by ID, creating a group
 * from a name, description and member IDs, updating it, deleting it, and taking an auth model
 * through SetAuthModel.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IEmployeeGroupsBusiness
    {
        /// <summary>
        /// All three filters default to null, so callers may pass none of them; what a null filter
        /// means is left to the implementation.
        /// </summary>
        Task<IEnumerable<Group>> GetEmployeeGroupsViewModelAsync(List<string> groupIds = null, List<Employees> filterEmployees = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<IEnumerable<Group>> GetEmployeeGroupsListViewModelAsync(List<string> groupIds = null, List<Employees> filterEmployees = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<Group> GetEmployeeGroupViewModelByIdAsync(string id);
        Task DeleteGroupDataByIDAsync(string id);
        Task<EmployeeGroupTransactionViewModel> UpdateEmployeeGroupDataFromViewModelAsync(Group groupToUpdate);
        Task<EmployeeGroupTransactionViewModel> CreateEmployeeGroup(string groupName, string groupDescription, List<string> groupMembers);
        void SetAuthModel(AuthModel authModel);
    }
}
