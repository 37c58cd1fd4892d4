/*
 * Declares the group calls that EmployeeGroupsService implements; InitializeAsync, SetAuthModel
 * and Terminate come from IBusinessService, and SyncService calls them around each sync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.EmployeeGroups
{
    /// <summary>
    /// CRUD for employee groups; create and update return success flags.
    /// </summary>
    public interface IEmployeeGroupsService : IBusinessService
    {
        Task<List<Group>> GetEmployeeGroupsAsync();
        Task<Group> GetEmployeeGroupByIDAsync(string groupID);
        Task<bool> CreateEmployeeGroupAsync(Group group);
        Task<bool> UpdateEmployeeGroupAsync(Group group);
        /// <summary>
        /// The implementation reads only GroupID from the group and returns false if the business
        /// call throws.
        /// </summary>
        Task<bool> DeleteEmployeeGroupAsync(Group group);
    }
}
