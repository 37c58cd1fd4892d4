/*
 * Stands in for the employee-group service using an in-memory list, so the same interface works
 * without a database, business layer or logging. The constructor seeds one group. Every call reads
 * or changes that list directly and completes synchronously with true or the found item.
 * InitializeAsync, SetAuthModel and Terminate do nothing, so the list keeps its contents across
 * Terminate and reinitialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.EmployeeGroups
{
    /// <summary>
    /// Service used for employee group specific logic and calls.
    /// </summary>
    public class MockEmployeeGroupsService : IEmployeeGroupsService, IBusinessService
    {
        #region Private Variables

        /// <summary>
        /// One list serves every call. GetEmployeeGroupsAsync hands out this same list object, so
        /// changes a caller makes to it show up here.
        /// </summary>
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> _employeeGroups;

        #endregion

        #region Constructor

        public MockEmployeeGroupsService()
        {
            _employeeGroups = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>
            {
                new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group
                    {
                        // Seed data is one group with ID "1", holding a single member numbered "1"
                        // with an empty Timecard.
                        GroupDescription = "Test Group Description",
                        GroupID = "1",
                        GroupName = "Test Group Name",
                        GroupMembers = new List<GroupMember>
                        {
                            new GroupMember
                            {
                                MemberNo = "1",
                                FullName = "Test Group Member 1",
                                EmployeeTimecard = new Timecard()
                            }
                        }
                    }
            };
        }

        #endregion

        #region System

        public void Terminate()
        {
        }

        #endregion

        #region Service Calls

        public async Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEmployeeGroupsAsync()
        {
            // Unlike the real service, this applies no sorting and returns the stored list itself
            // rather than a new one.
            return await Task.FromResult(_employeeGroups);
        }

        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> GetEmployeeGroupByIDAsync(string groupID)
        {
            // Matches with ==, which is ordinal and case-sensitive. Gives null when no ID matches,
            // whereas the real service gives an empty Group on failure.
            return await Task.FromResult(_employeeGroups.FirstOrDefault(x => x.GroupID == groupID));
        }

        public async Task<bool> CreateEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            // The group is stored as given, with no ID assigned and no duplicate check, so adding
            // the same ID twice keeps both entries.
            _employeeGroups.Add(group);
            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            // This match ignores case, while the lookup by ID does not. For example, "A1" updates
            // a stored "a1" but GetEmployeeGroupByIDAsync("A1") does not find it.
            var existingGroup = _employeeGroups.FirstOrDefault(x => x.GroupID.Equals(group.GroupID, StringComparison.OrdinalIgnoreCase));

            if (existingGroup != null)
            {
                // Only the member list is replaced, and name and description keep their old
                // values. An unknown ID still returns true.
                existingGroup.GroupMembers = group.GroupMembers;
            }

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteEmployeeGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            // Contains and Remove use the default equality for Group, and Remove takes out only
            // the first match. The result is true whether or not anything was removed.
            if (_employeeGroups.Contains(group))
            {
                _employeeGroups.Remove(group);
            }
            return await Task.FromResult(true);
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Completes at once and prepares nothing.
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
        }

        #endregion
    }
}
