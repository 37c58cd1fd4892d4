/*
 * Lets the current user read, create, update and soft-delete equipment groups and their members in
 * the local database, and turns them into Group view models. Every query is limited to the user's
 * client and company row IDs. Reads load the groups and their live members, then map each group
 * either to a light list entry with a member count or to a full model whose members are looked up
 * in CAS equipment, and finally number the groups by recent use. Writes work on a clone of the
 * incoming model: they check its members against CAS equipment, soft-delete the old members, save
 * the group and the new members as unsynced, then map the saved data back. UserInfo must be set
 * before any call, either by the constructor or by Factory.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
	/// <summary>
	/// Gets _dbOperations and _authModel from CommonBusiness; every read and write here goes
	/// through _dbOperations.
	/// </summary>
	public class EquipmentGroupsBusiness : CommonBusiness, IEquipmentGroupsBusiness
	{
		/// <summary>
		/// Factory uses this to load UserInfo.
		/// </summary>
		private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Gives the recently-used order when groups are read, and records each saved member's
        /// equipment number as recently used.
        /// </summary>
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        /// <summary>
        /// Source of every scoping and stamping value used here: ClientRowID, CompanyRowID,
        /// CompanyNo, UserID, UserName and ClientID.
        /// </summary>
        private User UserInfo { get; set; }

        /// <summary>
        /// Thrown, with different exception types, when an update or a delete targets a group that
        /// IsAdminMadeGroup flags.
        /// </summary>
        private readonly string FL_ADMIN_GROUP_ERROR_MSG = "Groups created by an administrator cannot be modified by a Field Log Mobile user.";

		/// <summary>
		/// Used only by Factory, which fills every field itself.
		/// </summary>
		private EquipmentGroupsBusiness()
        {
        }

        public EquipmentGroupsBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness)
        {
            _dbOperations = dbObj;
            _servicesBusiness = servicesBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            this.UserInfo = userInformation.UserInfo;
        }

        /// <summary>
        /// Builds its own services and recently-used helpers on the same database object. It then
        /// awaits the user info, using the UserID and AccessToken from the inherited _authModel, so
        /// the instance is usable only after this task completes.
        /// </summary>
        public static async Task<EquipmentGroupsBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new EquipmentGroupsBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            return toReturn;
        }

        /// <summary>
        /// When listOnly is true, groups get a MemberCount and an empty GroupMembers list, and no
        /// CAS lookup is made. Otherwise each group is fully mapped, which throws if any member's
        /// equipment is missing from CAS. A non-blank looked-up id restricts the result to that one
        /// group.
        /// </summary>
        private async Task<IEnumerable<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEquipmentGroupsViewModelAsync(bool listOnly, string id = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            id = await _dbOperations.GuidLookup(id);
            var (equipmentGroups, equipmentGroupMembers) = await GetUserEquipmentGroupsAndMembersAsync(id);

            var groups = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>();

            foreach (var equipmentGroup in equipmentGroups)
            {
                if (listOnly)
                {
                    // MemberCount matches group IDs without regard to case, as the full mapping
                    // does.
                    var group = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group
                    {
                        GroupID = equipmentGroup.ID,
                        GroupName = equipmentGroup.EqGroupName,
                        GroupDescription = equipmentGroup.EqGroupDescription,
                        IsAdminMade = IsAdminMadeGroup(equipmentGroup),
                        MemberCount = equipmentGroupMembers.Count(o => o.EquipmentGroupID.Equals(equipmentGroup.ID, StringComparison.OrdinalIgnoreCase)),
                        GroupMembers = new List<GroupMember>()
                    };

                    groups.Add(group);
                }
                else
                {
                    // The mapping gets every loaded member and keeps only this group's members.
                    // Each call runs its own CAS equipment query.
                    groups.Add(await MapEquipmentGroupDataToGroupViewModelAsync(equipmentGroup, equipmentGroupMembers.ToList()));
                }
            }

            // Turning null into an empty sequence means the recently-used lookup always receives a
            // sequence.
            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<RecentlyUsedItem>();

            var rowIDs = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(Library.DomainModel.CloudStorage.Settings.EquipmentGroup), UserInfo, suppliedRecentlyUsedItems);
            if (rowIDs != null)
            {
                // Numbers follow the order of rowIDs, skipping IDs that match no group. For
                // example, rowIDs [B, X, A] with groups A and B give B order 1 and A order 2;
                // unmatched groups keep their default order. IDs are compared with ==, so case
                // matters here.
                var orderCount = 1;
                foreach (var rowID in rowIDs)
                {
                    foreach (var group in groups)
                    {
                        if (group.GroupID == rowID)
                        {
                            group.RecentlyUsedOrder = orderCount;
                            orderCount++;
                            // Stops at the first match, so one row ID numbers at most one group.
                            break;
                        }
                    }
                }
            }

            return groups;
        }

        public async Task<IEnumerable<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEquipmentGroupsViewModelAsync(string id = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            return await GetEquipmentGroupsViewModelAsync(false, id, suppliedRecentlyUsedItems);
        }

        public async Task<IEnumerable<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group>> GetEquipmentGroupsListViewModelAsync(string id = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            return await GetEquipmentGroupsViewModelAsync(true, id, suppliedRecentlyUsedItems);
        }

        /// <summary>
        /// If the looked-up id is blank, no ID filter is applied and the first of all the user's
        /// groups is returned; if nothing matches, the result is null.
        /// </summary>
        public async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> GetEquipmentGroupViewModelByIdAsync(string id)
        {
            return (await GetEquipmentGroupsViewModelAsync(false, id)).FirstOrDefault();
        }

        /// <summary>
        /// Soft-deletes one group owned by the current user: its members first, then the group,
        /// each marked unsynced with a UTC UpdateDate.
        /// </summary>
        public async Task DeleteGroupDataByIDAsync(string id)
        {
            int idInt;
            id = await _dbOperations.GuidLookup(id);
            // For example, " " or "0" throws here, while "abc" fails TryParse and goes on to the
            // query.
            if (String.IsNullOrWhiteSpace(id) || (Int32.TryParse(id, out idInt) && idInt == 0))
            {
                throw new CriticalRecordNotFoundException("No record with id: " + id + " was found.");
            }

            // Null when UserInfo.UserID is not numeric.
            var userIdInt = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID);

            // Unlike GetUserEquipmentGroupsAsync, this query also matches on the owner. IsDeleted
            // is not part of its filter.
            var dbGroup = (await _dbOperations.GetAsync<EquipmentGroup>(o => o.ID == id &&
                                                                             o.UserID == userIdInt &&
                                                                             o.CompanyRowID == UserInfo.CompanyRowID &&
                                                                             o.ClientRowID == UserInfo.ClientRowID))
                                                                        ?.FirstOrDefault();

            if (dbGroup == null)
            {
                throw new CriticalRecordNotFoundException(FLBusinessHelper.RecordNotFoundMessage("Group", "GroupID"));
            }

            // The query already requires an owner equal to userIdInt. So this check fires only
            // when userIdInt is null, which matches only groups with a null UserID, and those
            // groups are admin-made.
            if (IsAdminMadeGroup(dbGroup))
            {
                throw new ForbiddenOperationException(FL_ADMIN_GROUP_ERROR_MSG);
            }

            // Members are marked deleted before their group.
            await DeleteGroupMembersByGroupIDAsync(id);

            dbGroup.IsDeleted = true;
            dbGroup.IsSynced = false;
            dbGroup.UpdateDate = DateTime.Now.ToUniversalTime();

            // The false is skipGuidLookup (see IBaseDBOperations), as in every group and member
            // save in this class.
            await _dbOperations.SaveAsync(dbGroup, false);
        }

        /// <summary>
        /// A group view model is a modified version of the group that we send to and from the controller
        /// This is so that all changes to the group itself are handled in memory and not saved to the device until the user commits all 
        /// changes to the group and confirms the changes 
        /// </summary>
        /// <param name="groupToUpdate">The group viewmodel to update</param>
        /// <returns></returns>
        public async Task<EquipmentGroupTransactionViewModel> UpdateEquipmentGroupDataFromViewModelAsync(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group groupToUpdate)
        {
            if (groupToUpdate == null)
            {
                throw new ArgumentNullException();
            }

            // Works on a JSON clone because later steps overwrite GroupMembers (removing
            // duplicates) and GroupID. The caller's object is therefore left unchanged.
            var groupToUpdateClone = UtilityService.CloneJson(groupToUpdate);
            var equipmentGroupTransactionViewModel = new EquipmentGroupTransactionViewModel();

            // Blank member numbers are left out of the CAS query, so validation never finds them
            // and the group is rejected.
            var updateGroupMemberNos = groupToUpdateClone.GroupMembers.Where(o => !string.IsNullOrWhiteSpace(o.MemberNo)).Select(o => o.MemberNo).ToList();

            // Loads all CAS equipment and filters in memory by the user's CompanyNo, with an exact
            // match on member numbers.
            List<CasEquipment> equipment = (await _dbOperations.GetAsync<CasEquipment>()).Where(o => o.company_no == UserInfo.CompanyNo && updateGroupMemberNos.Contains(o.equipment_no)).ToList();

            // Only a pass or fail result comes back, so the exception always carries this fixed
            // text.
            if (!this.GroupViewModelIsValid(groupToUpdateClone, equipment))
            {
                throw new CriticalRecordInvalidException("Group Invalid.");
            }

            // A null GroupID becomes "-1", the marker for a new group, and dbGroup stays a blank
            // EquipmentGroup.
            var groupToUpdateID = groupToUpdateClone.GroupID ?? "-1";
            EquipmentGroup dbGroup = new EquipmentGroup();

            if (!groupToUpdateID.Equals("-1"))
            {
                // The lookup is by client and company, not by owner. If the ID matches no live
                // group, dbGroup is blank, but the mapped group still keeps the model's GroupID.
                dbGroup = (await GetUserEquipmentGroupsAsync(o => o.ID == groupToUpdateID))?.FirstOrDefault() ?? new EquipmentGroup();
            }

            // Existing admin-made groups are refused here with InvalidOperationException, while
            // delete uses ForbiddenOperationException.
            if (dbGroup?.ID != null)
            {
                if (IsAdminMadeGroup(dbGroup))
                {
                    throw new InvalidOperationException(FL_ADMIN_GROUP_ERROR_MSG);
                }
            }

            // Soft-deleting all old members first means the saved set fully replaces them rather
            // than merging with them.
            if (!String.IsNullOrWhiteSpace(dbGroup.ID))
            {
                await DeleteGroupMembersByGroupIDAsync(dbGroup.ID);
            }

            // Mapping also removes duplicate member numbers from the clone.
            var (equipmentGroup, equipmentGroupMembers) = CreateGroupDataFromViewModel(groupToUpdateClone);

            (string equipmentGroupID, EquipmentGroupTransactionResult equipmentGroupTransactionResult) = await SaveEquipmentGroupDataAsync(equipmentGroup, equipmentGroupMembers);

            // Copies the ID returned by the save back, so the returned model and the mapped group
            // carry the stored ID.
            groupToUpdateClone.GroupID = equipmentGroupID;
            equipmentGroup.ID = groupToUpdateClone.GroupID;
            equipmentGroup.EqGroupDescription = groupToUpdateClone.GroupDescription;

            // The save pointed every member at the saved group's ID, so the mapping keeps them
            // all. It also fills each member's description from CAS.
            groupToUpdateClone = await MapEquipmentGroupDataToGroupViewModelAsync(equipmentGroup, equipmentGroupMembers);

            equipmentGroupTransactionViewModel.GroupViewModel = groupToUpdateClone;
            equipmentGroupTransactionViewModel.GroupTransactionResult = equipmentGroupTransactionResult;

            return equipmentGroupTransactionViewModel;
        }

        /// <summary>
        /// GroupID stays null, so the update takes its new-group path. A null groupMembers list
        /// throws in the foreach.
        /// </summary>
        public async Task<EquipmentGroupTransactionViewModel> CreateEquipmentGroup(string groupName, string groupDescription, List<string> groupMembers)
        {
            var group = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group { GroupDescription = groupDescription, GroupName = groupName };
            var multipleGroupMembers = new List<GroupMember>();
            foreach (var groupMember in groupMembers)
            {
                multipleGroupMembers.Add(new GroupMember { MemberNo = groupMember });
            }
            group.GroupMembers = multipleGroupMembers;
            return await UpdateEquipmentGroupDataFromViewModelAsync(group);
        }

        /// <summary>
        /// Returns the client and company's non-deleted groups (one group if the looked-up id is
        /// non-blank) and their non-deleted members. Both results are filtered in memory from full
        /// table loads.
        /// </summary>
        private async Task<(IEnumerable<EquipmentGroup> equipmentGroups,
            IEnumerable<EquipmentGroupMember> equipmentGroupMembers)>
            GetUserEquipmentGroupsAndMembersAsync(string id = null)
        {
            id = await _dbOperations.GuidLookup(id);

            var equipmentGroups = await GetUserEquipmentGroupsAsync(null, id);

            var groupIds = equipmentGroups.Select(o => o.ID).ToList();

            var equipmentGroupMembers = (await _dbOperations.GetAsync<EquipmentGroupMember>()).Where(o => groupIds.Contains(o.EquipmentGroupID) &&
                                                                                              o.ClientRowID == UserInfo.ClientRowID &&
                                                                                              o.CompanyRowID == UserInfo.CompanyRowID &&
                                                                                              !o.IsDeleted);

            foreach (var equipmentGroup in equipmentGroups)
            {
                // Only user-owned groups (UserID above 0) and their members get UserNo and
                // ClientNo from the current user. These values are set in memory and not saved
                // here.
                if (equipmentGroup.UserID.HasValue && equipmentGroup.UserID > 0)
                {
                    equipmentGroup.UserNo = UserInfo.UserName;
                    equipmentGroup.ClientNo = UserInfo.ClientID;
                    foreach (var groupMember in equipmentGroupMembers)
                    {
                        if (groupMember.EquipmentGroupID == equipmentGroup.ID)
                        {
                            groupMember.UserNo = UserInfo.UserName;
                            groupMember.ClientNo = UserInfo.ClientID;

                        }
                    }
                }
            }

            return (
                equipmentGroups,
                equipmentGroupMembers
                );
        }

        /// <summary>
        /// Marks every member row with this group ID as deleted and unsynced, saving them one by
        /// one. No client, company or IsDeleted filter is applied, so members that are already
        /// deleted are stamped again.
        /// </summary>
        private async Task DeleteGroupMembersByGroupIDAsync(string id)
        {
            id = await _dbOperations.GuidLookup(id);

            var equipmentGroupMembers = await _dbOperations.GetAsync<EquipmentGroupMember>(o => o.EquipmentGroupID == id);

            foreach (EquipmentGroupMember equipmentGroupMember in equipmentGroupMembers)
            {
                equipmentGroupMember.IsDeleted = true;
                equipmentGroupMember.IsSynced = false;
                equipmentGroupMember.UpdateDate = DateTime.Now.ToUniversalTime();

                await _dbOperations.SaveAsync(equipmentGroupMember, false);
            }
        }

        /// <summary>
        /// Removes duplicate members by MemberNo, keeping the first. For example, A, B, A becomes
        /// A, B, while "a" and "A" both stay because the comparison is case-sensitive. This
        /// overwrites the passed model's GroupMembers. Members take the model's GroupID, which the
        /// save later replaces.
        /// </summary>
        private (EquipmentGroup equipmentGroup, List<EquipmentGroupMember> equipmentGroupMembers) CreateGroupDataFromViewModel(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group groupToUpdate)
        {
            var equipmentGroup = MapGroupViewModelToEquipmentGroup(groupToUpdate);

            var equipmentGroupMembers = new List<EquipmentGroupMember>();

            groupToUpdate.GroupMembers = groupToUpdate.GroupMembers.GroupBy(g => g.MemberNo).Select(p => p.First()).ToList();

            foreach (var member in groupToUpdate.GroupMembers)
            {
                equipmentGroupMembers.Add(MapEquipmentGroupMember(member.MemberNo, groupToUpdate.GroupID));
            }

            return (equipmentGroup, equipmentGroupMembers);
        }

        /// <summary>
        /// Stamps and saves the group, takes the first returned row as the saved group, points
        /// every member at its ID, saves the members, and records each member's equipment as
        /// recently used. The returned result lists the rows that came back from both saves.
        /// </summary>
        private async Task<(string newEquipmentGroupId, EquipmentGroupTransactionResult transactionResult)> SaveEquipmentGroupDataAsync(EquipmentGroup equipmentGroup, List<EquipmentGroupMember> equipmentGroupMembers)
        {
            var newGroup = new EquipmentGroup();
            var equipmentGroupTransactionResult = new EquipmentGroupTransactionResult();
            equipmentGroup.UpdateDate = DateTime.Now.ToUniversalTime();
            equipmentGroup.IsSynced = false;
            // For example, "42" gives 42 and "abc" gives 0. A UserID of 0 makes IsAdminMadeGroup
            // treat the group as admin-made.
            equipmentGroup.UserID = int.TryParse(UserInfo.UserID, out int i) ? i : 0;
            equipmentGroup.UserNo = UserInfo.UserName;
            equipmentGroup.ClientNo = UserInfo.ClientID;

            var userGroups = await _dbOperations.SaveAsync(new List<EquipmentGroup> { equipmentGroup }, false);

            newGroup = userGroups?.FirstOrDefault();

            if (newGroup != null)
            {
                equipmentGroupTransactionResult.EquipmentGroupResult.SuccessResult.Add(newGroup);
            }

            foreach (var equipmentGroupMember in equipmentGroupMembers)
            {
                equipmentGroupMember.EquipmentGroupID = newGroup.ID;

                equipmentGroupMember.UpdateDate = DateTime.Now.ToUniversalTime();
                equipmentGroupMember.UserNo = UserInfo.UserName;
                equipmentGroupMember.ClientNo = UserInfo.ClientID;
                equipmentGroupMember.IsSynced = false;
            }

            var userGroupMembers = await _dbOperations.SaveAsync(equipmentGroupMembers, false);

            foreach (var member in userGroupMembers)
            {
                equipmentGroupTransactionResult.EquipmentGroupMemberResult.SuccessResult.Add(member);
            }

            // One recently-used push per member, in member order, after the members are saved.
            foreach (var member in equipmentGroupMembers)
            {
                await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(CasEquipment), member.EquipmentNo, UserInfo);
            }

            return (newGroup.ID, equipmentGroupTransactionResult);
        }

        /// <summary>
        /// Combines the client, company and not-deleted filter with the optional predicate and id.
        /// It loads all groups and then applies the expression in memory. Groups are not filtered
        /// by owner, so admin-made groups are included.
        /// </summary>
        private async Task<IEnumerable<EquipmentGroup>> GetUserEquipmentGroupsAsync(Expression<Func<EquipmentGroup, bool>> predicateParam = null, string id = null)
        {
            var filterPredicate = PredicateBuilder.Create<EquipmentGroup>(o => o.ClientRowID == UserInfo.ClientRowID &&
                                                                             o.CompanyRowID == UserInfo.CompanyRowID &&
                                                                             o.IsDeleted == false);

            if (predicateParam != null)
            {
                filterPredicate = PredicateBuilder.And(filterPredicate, predicateParam);
            }

            if (!string.IsNullOrWhiteSpace(id))
            {
                filterPredicate = PredicateBuilder.And(filterPredicate, o => o.ID == id);
            }

            return (await _dbOperations.GetAsync<EquipmentGroup>()).AsQueryable().Where(filterPredicate);
        }

        /// <summary>
        /// Groups with no owning user count as admin-made: UserID null or 0 gives true, and UserID
        /// 7 gives false.
        /// </summary>
        private bool IsAdminMadeGroup(EquipmentGroup group)
        {
            return (group.UserID == 0) || (group.UserID == null);
        }

        /// <summary>
        /// Fails on a blank name or on any MemberNo that is not in the loaded equipment numbers,
        /// matched exactly. A named group with no members passes.
        /// </summary>
        private bool GroupViewModelIsValid(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group, List<CasEquipment> equipment)
        {
            var errorMessages = new List<string>();

            if (String.IsNullOrWhiteSpace(group.GroupName))
            {
                errorMessages.Add("GroupName was not provided");
            }

            var equipmentNos = equipment.Select(o => o.equipment_no).ToList();

            foreach (var groupMember in group.GroupMembers)
            {
                if ((!equipmentNos.Contains(groupMember.MemberNo)))
                {
                    errorMessages.Add(GetMemberInvalidMessage(groupMember.MemberNo, groupMember.FullName));
                }
            }

            return !errorMessages.Any();
        }

        private string GetMemberInvalidMessage(string memberNo, string fullName)
        {
            return $"Group member, '{UtilityService.DisplayIDAndDescription(memberNo, fullName)}' does not exist in the database.";
        }

        /// <summary>
        /// UserID is null when it is not numeric. SaveEquipmentGroupDataAsync overwrites it later
        /// in any case.
        /// </summary>
        private EquipmentGroup MapGroupViewModelToEquipmentGroup(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group group)
        {
            var equipmentGroup = new EquipmentGroup
            {
                ID = group.GroupID,
                ClientRowID = UserInfo.ClientRowID,
                CompanyRowID = UserInfo.CompanyRowID,
                UserID = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID),
                EqGroupDescription = group.GroupDescription,
                EqGroupName = group.GroupName,
            };

            return equipmentGroup;
        }

        /// <summary>
        /// Keeps only members whose group ID matches this group without regard to case, and builds
        /// each one from its CAS record, so number and description come from CAS. The CAS prefilter
        /// uses exact Contains while the per-member match ignores case. For example, a member "eq1"
        /// against CAS "EQ1" is filtered out, and then throws as not found.
        /// </summary>
        private async Task<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group> MapEquipmentGroupDataToGroupViewModelAsync(EquipmentGroup equipmentGroup, List<EquipmentGroupMember> equipmentGroupMembers)
        {
            var group = new CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings.Group
            {
                GroupID = equipmentGroup.ID,
                GroupName = equipmentGroup.EqGroupName,
                GroupDescription = equipmentGroup.EqGroupDescription,
                IsAdminMade = this.IsAdminMadeGroup(equipmentGroup),
                GroupMembers = new List<GroupMember>()
            };

            var allGroupMemberEquipmentNos = equipmentGroupMembers.Select(o => o.EquipmentNo);

            var casEquipment = (await _dbOperations.GetAsync<CasEquipment>()).Where(o => allGroupMemberEquipmentNos.Contains(o.equipment_no) && o.company_no == UserInfo.CompanyNo);

            foreach (var groupMember in equipmentGroupMembers.Where(o => o.EquipmentGroupID.Equals(equipmentGroup.ID, StringComparison.OrdinalIgnoreCase)))
            {
                var ce = casEquipment.Where(e => e.equipment_no.Equals(groupMember.EquipmentNo, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (ce == null)
                {
                    throw new CriticalRecordNotFoundException(FLBusinessHelper.RecordNotFoundMessage($"Equipment '{groupMember.EquipmentNo}' was not found in the CAS database", "Key"));
                }

                group.GroupMembers.Add(new GroupMember(ce.equipment_no, ce.description));
            }

            return group;
        }

        /// <summary>
        /// Sets only scoping and key fields. UpdateDate, UserNo, ClientNo and IsSynced are stamped
        /// when the member is saved.
        /// </summary>
        private EquipmentGroupMember MapEquipmentGroupMember(string equipmentNo, string equipmentGroupId)
        {
            return new EquipmentGroupMember
            {
                ClientRowID = UserInfo.ClientRowID,
                CompanyRowID = UserInfo.CompanyRowID,
                EquipmentGroupID = equipmentGroupId,
                EquipmentNo = equipmentNo,
            };
        }
    }
}
