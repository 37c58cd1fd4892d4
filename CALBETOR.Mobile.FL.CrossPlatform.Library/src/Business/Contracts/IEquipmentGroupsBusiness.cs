/*
 * Contract for equipment groups: group view models as a collection or list, optionally scoped by a
 * single id and a supplied recently-used list, lookup by ID, creation from a name, description and
 * member IDs, update, delete and an auth model setter.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IEquipmentGroupsBusiness
    {
        /// <summary>
        /// Unlike the employee-group contract, this takes one optional id string instead of lists
        /// of group IDs and employees; both parameters default to null.
        /// </summary>
        Task<IEnumerable<Group>> GetEquipmentGroupsViewModelAsync(string id = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
        Task<IEnumerable<Group>> GetEquipmentGroupsListViewModelAsync(string id = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null);
      
        Task<Group> GetEquipmentGroupViewModelByIdAsync(string id);
        Task DeleteGroupDataByIDAsync(string id);
        Task<EquipmentGroupTransactionViewModel> UpdateEquipmentGroupDataFromViewModelAsync(Group groupToUpdate);
        Task<EquipmentGroupTransactionViewModel> CreateEquipmentGroup(string groupName, string groupDescription, List<string> groupMembers);
        void SetAuthModel(AuthModel authModel);


    }
}
