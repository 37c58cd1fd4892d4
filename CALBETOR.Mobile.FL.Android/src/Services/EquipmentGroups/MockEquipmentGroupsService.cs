/*
 * Provides an in-memory substitute for the equipment-group service that needs no business layer,
 * database or logging. The constructor fills a list with 75 identical sample groups, and the
 * service calls read or change that list in place. Every call returns true or the found item.
 * InitializeAsync, SetAuthModel and Terminate have no effect, so data persists across Terminate.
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

namespace CALBETOR.Mobile.FL.Android.Services.EquipmentGroups
{
    /// <summary>
    /// Service used for equipment group specific logic and calls.
    /// </summary>
    public class MockEquipmentGroupsService : IEquipmentGroupsService, IBusinessService
    {
        #region Private Variables

        /// <summary>
        /// The stored list is returned by reference from GetEquipmentGroupsAsync, so callers and
        /// this mock share the same list object.
        /// </summary>
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> _equipmentGroups;

        #endregion

        #region Constructor

        public MockEquipmentGroupsService()
        {
            _equipmentGroups = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>();

            // Adds 75 separate Group objects that all share the ID "1" and the same texts, which
            // yields a long list. Any lookup or update by ID "1" reaches only the first of them.
            for (int i = 0; i < 75; i++)
            {
                _equipmentGroups.Add(new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group
                {
                    GroupDescription = "Test Group 1",
                    GroupID = "1",
                    GroupName = "Test Group Name",
                    GroupMembers = new List<GroupMember>
                    {
                        new GroupMember
                        {
                            // Sample members carry only a name, and MemberNo keeps its default.
                            FullName = "Test Member"
                        }
                    }
                });
            }
        }

        #endregion

        #region System

        public void Terminate()
        {
        }

        #endregion

        #region Service Calls

        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> GetEquipmentGroupByIDAsync(string groupID)
        {
            // Ignores case when matching and returns null if nothing matches, so asking for "1"
            // returns the first of the 75 seeded groups.
            return await Task.FromResult(_equipmentGroups.FirstOrDefault(x => x.GroupID.Equals(groupID, StringComparison.OrdinalIgnoreCase)));
        }

        public async Task<List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEquipmentGroupsAsync()
        {
            // The list comes back in insertion order, without the GroupID sort the real service
            // applies.
            return await Task.FromResult(_equipmentGroups);
        }

        public async Task<bool> CreateEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            // No ID is assigned and no duplicate check is made, so the new group is appended as
            // given.
            _equipmentGroups.Add(group);
            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group existingGroup = _equipmentGroups.FirstOrDefault(x => x.GroupID.Equals(group.GroupID, StringComparison.OrdinalIgnoreCase));

            if (existingGroup != null)
            {
                // Replaces only the members of the first matching group. Name and description stay
                // as they were, and true is returned even when no group matches.
                existingGroup.GroupMembers = group.GroupMembers;
            }

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteEquipmentGroupAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            // Contains and Remove use Group's default equality. Remove takes out only the first
            // matching entry, so other equal entries stay in the list.
            if (_equipmentGroups.Contains(group))
            {
                _equipmentGroups.Remove(group);
            }
            // The short delay makes this call finish asynchronously after a timer, while the other
            // methods here complete before returning.
            await Task.Delay(1);
            return true;
        }

        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Completes immediately, since the mock has nothing to set up.
            await Task.FromResult(true);
        }

        public void SetAuthModel(AuthModel authModel)
        {
        }

        #endregion
    }
}
