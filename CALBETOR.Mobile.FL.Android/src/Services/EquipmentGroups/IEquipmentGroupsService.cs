/*
 * Declares the group calls that EquipmentGroupsService implements; its lifecycle calls come from
 * IBusinessService, which SyncService uses to initialize and terminate it around syncs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.EquipmentGroups
{
    /// <summary>
    /// CRUD for equipment groups, mirroring the employee group service.
    /// </summary>
    public interface IEquipmentGroupsService : IBusinessService
    {
        /// <summary>
        /// The implementation returns a new empty Group, not null, when the lookup throws.
        /// </summary>
        Task<Group> GetEquipmentGroupByIDAsync(string groupID);
        Task<List<Group>> GetEquipmentGroupsAsync();
        Task<bool> CreateEquipmentGroupAsync(Group group);
        Task<bool> UpdateEquipmentGroupAsync(Group group);
        Task<bool> DeleteEquipmentGroupAsync(Group group);
    }
}
