/*
 * Manages the signed-in user's employee groups in the local database. It reads groups and their
 * member rows for the user's client and company and turns them into Group view models. Those
 * models carry member names, open timecards and a recently-used order. Writes check members
 * against the Employees table and refuse groups whose UserID is null or zero. A write soft-deletes
 * the old member rows, saves the group and new member rows, and pushes each member as a recently
 * used employee. The constructor and Factory both set UserInfo, which every query and save reads
 * for scoping and stamping.
 */
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// _dbOperations and _authModel are not declared here; they come from CommonBusiness.
    /// </summary>
    public class EmployeeGroupsBusiness : CommonBusiness, IEmployeeGroupsBusiness
    {
        private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Hides the inherited UserInfo with `new`, so all scoping and stamping in this class reads
        /// the value set by the constructor or Factory.
        /// </summary>
        private new User UserInfo { get; set; }
        private IMaintenanceBusiness _maintenanceBusiness;
        private IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        /// <summary>
        /// Sent with ForbiddenOperationException when a delete or update targets a group whose
        /// UserID is null or zero.
        /// </summary>
        private readonly string FL_ADMIN_GROUP_ERROR_MSG = "Groups created by an administrator cannot be modified by a Field Log Mobile user.";


        /// <summary>
        /// Used only by Factory, which fills every field itself after construction.
        /// </summary>
        private EmployeeGroupsBusiness() { }

        public EmployeeGroupsBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness, IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, IMaintenanceBusiness maintenanceBusiness)
        {
            _dbOperations = dbObj;
            _servicesBusiness = servicesBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            UserInfo = userInformation.UserInfo;
            _maintenanceBusiness = maintenanceBusiness;
        }

        /// <summary>
        /// Builds its own ServicesBusiness and RecentlyUsedItemsBusiness. _servicesBusiness must be
        /// assigned before the GetUserInfo call, which reads credentials from the inherited
        /// _authModel.
        /// </summary>
        public static async Task<EmployeeGroupsBusiness> Factory(IDBOperations dbObj)
        {
            EmployeeGroupsBusiness toReturn = new EmployeeGroupsBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._maintenanceBusiness = await MaintenanceBusiness.Factory(dbObj);
            return toReturn;
        }

        /// <summary>
        /// listOnly true returns only counts, with GroupMembers left empty. False maps every member
        /// with name and timecard, which costs an Employees and a Timecard read per group.
        /// </summary>
        private async Task<IEnumerable<Group>> GetEmployeeGroupsViewModelAsync(bool listOnly, List<string> groupIds = null, List<Employees> filterEmployees = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            groupIds = await _dbOperations.GuidLookup(groupIds);
            List<Group> groups = new List<Group>();
            List<string> ids;
            var (employeeGroups, employeeGroupMembers) = await GetUserEmployeeGroupsAndMembersAsync(groupIds);


            // With no filter supplied, the employee list comes from the maintenance business. A
            // null result becomes an empty list, which drops every member, so counts fall to 0.
            if (filterEmployees == null)
            {
                var employeesToList = await _maintenanceBusiness.GetEmployeesAsync(true);
                filterEmployees = employeesToList != null ? employeesToList.ToList() : new List<Employees>();
            }
            var filterEmployeeNos = filterEmployees.Select(o => o.employee_no);
            // Members whose employee is not in the filter are removed, so both MemberCount and the
            // mapped members cover only filtered employees.
            employeeGroupMembers = employeeGroupMembers.Where(o => filterEmployeeNos.Contains(o.EmployeeNo));

            foreach (var employeeGroup in employeeGroups)
            {
                if (listOnly)
                {
                    // MemberCount matches group ids case-insensitively, the same rule
                    // MapEmployeeGroupDataToGroupViewModelAsync uses to pick its members.
                    groups.Add(new Group
                    {
                        GroupID = employeeGroup.ID,
                        GroupName = employeeGroup.EEGroupName,
                        GroupDescription = employeeGroup.EEGroupDescription,
                        IsAdminMade = IsAdminMadeGroup(employeeGroup),
                        MemberCount = employeeGroupMembers.Count(o => o.EmployeeGroupID.Equals(employeeGroup.ID, StringComparison.OrdinalIgnoreCase)),
                        GroupMembers = new List<GroupMember>()
                    });
                }
                else
                {
                    // Passes every filtered member of all groups; the mapper keeps only those
                    // whose EmployeeGroupID matches this group.
                    groups.Add(await MapEmployeeGroupDataToGroupViewModelAsync(employeeGroup, employeeGroupMembers.ToList()));
                }
            }

            suppliedRecentlyUsedItems = suppliedRecentlyUsedItems ?? Enumerable.Empty<RecentlyUsedItem>();
            ids = await _recentlyUsedItemsBusiness.GetRecentlyUsedItemsByResourceAsync(nameof(EmployeeGroup), UserInfo, suppliedRecentlyUsedItems);
            if (ids != null)
            {
                // The order counts matches, not positions. With ids ["7","9","3"] and groups 3 and
                // 7 present, group 7 gets 1 and group 3 gets 2, because 9 matches nothing and
                // leaves the counter alone. Groups absent from ids keep their default order, and
                // matching here is case-sensitive.
                int recentlyUsedOrder = 1;
                foreach (string id in ids)
                {
                    foreach (var g in groups)
                    {
                        if (g.GroupID == id)
                        {
                            g.RecentlyUsedOrder = recentlyUsedOrder;
                            recentlyUsedOrder++;
                            break;
                        }
                    }
                }
            }

            return groups;
        }

        public async Task<IEnumerable<Group>> GetEmployeeGroupsViewModelAsync(List<string> groupIds = null, List<Employees> filterEmployees = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            return await GetEmployeeGroupsViewModelAsync(false, groupIds, filterEmployees, suppliedRecentlyUsedItems);
        }

        public async Task<IEnumerable<Group>> GetEmployeeGroupsListViewModelAsync(List<string> groupIds = null, List<Employees> filterEmployees = null, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems = null)
        {
            return await GetEmployeeGroupsViewModelAsync(true, groupIds, filterEmployees, suppliedRecentlyUsedItems);
        }

        public async Task<Group> GetEmployeeGroupViewModelByIdAsync(string id)
        {
            // Null when the id is blank of results, for example a group outside the user's client
            // and company or one marked deleted.
            return (await GetEmployeeGroupsViewModelAsync(false, new List<string> { id }, null, null)).FirstOrDefault();
        }

        public async Task DeleteGroupDataByIDAsync(string id)
        {
            int idInt;
            id = await _dbOperations.GuidLookup(id);
            // Rejects blank ids and ids that parse to 0. Non-numeric ids such as "abc" fail
            // TryParse and pass this check.
            if (String.IsNullOrWhiteSpace(id) || Int32.TryParse(id, out idInt) && idInt == 0)
            {
                throw new ArgumentException();
            }
            var userIdInt = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID);
            // Unlike the read path, the lookup also requires UserID to equal the current user. A
            // group made by another user therefore gives a not-found error, not a forbidden one.
            var dbGroup = (await _dbOperations.GetAsync<EmployeeGroup>(o => o.ID == id && o.UserID == userIdInt && o.CompanyRowID == UserInfo.CompanyRowID && o.ClientRowID == UserInfo.ClientRowID))?.FirstOrDefault();
            if (dbGroup == null)
            {
                throw new CriticalRecordNotFoundException(FLBusinessHelper.RecordNotFoundMessage("Group", "GroupID"));
            }
            // Reached for admin-made groups only when the user's UserID does not parse: a null
            // userIdInt matches rows with a null UserID, which this check then forbids.
            if (IsAdminMadeGroup(dbGroup))
            {
                throw new ForbiddenOperationException(FL_ADMIN_GROUP_ERROR_MSG);
            }

            // Members are soft-deleted before the group row. Both get IsSynced cleared and a UTC
            // UpdateDate; no rows are physically removed.
            await DeleteGroupMembersByGroupIDAsync(id);
            dbGroup.IsDeleted = true;
            dbGroup.IsSynced = false;
            dbGroup.UpdateDate = DateTime.Now.ToUniversalTime();
            await _dbOperations.SaveAsync(dbGroup, false);
        }

        public async Task<EmployeeGroupTransactionViewModel> UpdateEmployeeGroupDataFromViewModelAsync(Group groupToUpdate)
        {
            if (groupToUpdate == null)
            {
                throw new ArgumentNullException();
            }
            var groupToUpdateClone = UtilityService.CloneJson(groupToUpdate);

            var employeeGroupTransactionViewModel = new EmployeeGroupTransactionViewModel();
            // Blank MemberNo entries are not looked up, so they can never match an employee and
            // always make the group invalid.
            var updateGroupMemberNos = groupToUpdateClone.GroupMembers.Where(o => !string.IsNullOrWhiteSpace(o.MemberNo)).Select(o => o.MemberNo).ToList();
            // Reads the whole Employees table and filters it in memory to the user's company and
            // the requested numbers.
            var updateGroupMemberEmployees = (await _dbOperations.GetAsync<Employees>(null)).Where(o => o.company_no == UserInfo.CompanyNo && updateGroupMemberNos.Contains(o.employee_no)).ToList();
            if (!GroupViewModelIsValid(groupToUpdateClone, updateGroupMemberEmployees))
            {
                throw new CriticalRecordInvalidException("Group Invalid.");
            }

            // A null GroupID is treated as "-1", meaning create. existingDataGroup then stays an
            // empty entity with a null ID.
            var groupToUpdateID = groupToUpdateClone.GroupID ?? "-1";
            var existingDataGroup = new EmployeeGroup();
            if (!groupToUpdateID.Equals("-1"))
            {
                // An id not found for this client and company falls back to an empty entity, so
                // the admin check and the member deletion below are both skipped.
                existingDataGroup = (await GetUserEmployeeGroupsAsync(o => o.ID == groupToUpdateID))?.FirstOrDefault() ?? new EmployeeGroup();
            }

            if (existingDataGroup?.ID != null && IsAdminMadeGroup(existingDataGroup))
            {
                throw new ForbiddenOperationException(FL_ADMIN_GROUP_ERROR_MSG);
            }
            if (!string.IsNullOrWhiteSpace(existingDataGroup.ID))
            {
                // Old member rows are soft-deleted before new ones are written, so the saved
                // member set replaces the previous one, not merges with it.
                await DeleteGroupMembersByGroupIDAsync(existingDataGroup.ID);
            }

            var employeeGroupOperations = CreateGroupDataFromViewModel(groupToUpdateClone);
            var employeeGroup = employeeGroupOperations.employeeGroup;
            var employeeGroupMembers = employeeGroupOperations.employeeGroupMembers;
            // The returned id is copied onto the entity so the mapper below can match it against
            // the EmployeeGroupID that the save stamped on each member row.
            var employeeGroupSaveResult = await SaveEmployeeGroupDataAsync(employeeGroup, employeeGroupMembers);
            groupToUpdateClone.GroupID = employeeGroupSaveResult.groupId;
            employeeGroup.ID = groupToUpdateClone.GroupID;
            employeeGroup.EEGroupDescription = groupToUpdateClone.GroupDescription;
            // Rebuilds the returned view model from the saved rows, so members come back with
            // names, open timecards and sorted order.
            groupToUpdateClone = await MapEmployeeGroupDataToGroupViewModelAsync(employeeGroup, employeeGroupMembers);
            employeeGroupTransactionViewModel.GroupViewModel = groupToUpdateClone;
            employeeGroupTransactionViewModel.GroupTransactionResult = employeeGroupSaveResult.transactionResult;

            return employeeGroupTransactionViewModel;
        }

        /// <summary>
        /// Builds a Group with a null GroupID, which takes the create path in
        /// UpdateEmployeeGroupDataFromViewModelAsync. A null groupMembers list throws when the
        /// foreach starts.
        /// </summary>
        public async Task<EmployeeGroupTransactionViewModel> CreateEmployeeGroup(string groupName, string groupDescription, List<string> groupMembers)
        {
            var group = new Group { GroupDescription = groupDescription, GroupName = groupName };
            var groupMembersToPush = new List<GroupMember>();
            foreach (var m in groupMembers)
            {
                groupMembersToPush.Add(new GroupMember { MemberNo = m });
            }
            group.GroupMembers = groupMembersToPush;

            return await UpdateEmployeeGroupDataFromViewModelAsync(group);
        }

        /// <summary>
        /// Returns a list of employee groups based on the session user authorized to receive them.
        /// </summary>
        private async Task<(IEnumerable<EmployeeGroup> employeeGroups, IEnumerable<EmployeeGroupMember> employeeGroupMembers)> GetUserEmployeeGroupsAndMembersAsync(List<string> ids = null)
        {
            ids = await _dbOperations.GuidLookup(ids);
            var employeeGroups = await GetUserEmployeeGroupsAsync(null, ids);

            var groupIds = employeeGroups.Select(o => o.ID).ToList();
            // Reads all member rows and keeps those that are not deleted, belong to a returned
            // group and match the user's client and company.
            var employeeGroupMembers = (await _dbOperations.GetAsync<EmployeeGroupMember>(null)).Where(o => groupIds.Contains(o.EmployeeGroupID) && o.ClientRowID == UserInfo.ClientRowID && o.CompanyRowID == UserInfo.CompanyRowID && o.IsDeleted == false);

            foreach (var employeeGroup in employeeGroups)
            {
                // Only groups with a positive UserID, and their members, get UserNo and ClientNo
                // set from the current user. This changes in-memory objects only; nothing is saved
                // here.
                if (employeeGroup.UserID != null && employeeGroup.UserID > 0)
                {
                    employeeGroup.UserNo = UserInfo.UserName;
                    employeeGroup.ClientNo = UserInfo.ClientID;
                    foreach (var m in employeeGroupMembers)
                    {
                        if (m.EmployeeGroupID == employeeGroup.ID)
                        {
                            m.UserNo = UserInfo.UserName;
                            m.ClientNo = UserInfo.ClientID;
                        }
                    }
                }
            }

            return (employeeGroups, employeeGroupMembers);
        }

        private async Task DeleteGroupMembersByGroupIDAsync(string id)
        {
            id = await _dbOperations.GuidLookup(id);
            // Selects by group id alone, with no client, company or IsDeleted filter, so rows
            // already deleted are re-stamped and saved one at a time.
            var existingDbMembers = (await _dbOperations.GetAsync<EmployeeGroupMember>(o => o.EmployeeGroupID == id));
            foreach (var existingDbMember in existingDbMembers)
            {
                existingDbMember.IsDeleted = true;
                existingDbMember.IsSynced = false;
                existingDbMember.UpdateDate = DateTime.Now.ToUniversalTime();
                await _dbOperations.SaveAsync(existingDbMember, false);
            }
        }

        private (EmployeeGroup employeeGroup, List<EmployeeGroupMember> employeeGroupMembers) CreateGroupDataFromViewModel(Group groupToUpdate)
        {
            var employeeGroup = MapGroupViewModelToEmployeeGroup(groupToUpdate);
            var employeeGroupMembers = new List<EmployeeGroupMember>();

            // Removes duplicate member numbers, keeping the first of each and replacing the
            // GroupMembers list on the passed Group. For example ["12","12","40"] gives two rows.
            // The match is case-sensitive.
            groupToUpdate.GroupMembers = groupToUpdate.GroupMembers.GroupBy(g => g.MemberNo).Select(p => p.First()).ToList();
            foreach (var memberToUpdate in groupToUpdate.GroupMembers)
            {
                // GroupID is null for a new group; SaveEmployeeGroupDataAsync later sets
                // EmployeeGroupID on each member from the saved group's id.
                employeeGroupMembers.Add(MapEmployeeGroupMember(memberToUpdate.MemberNo, groupToUpdate.GroupID));
            }
            return (employeeGroup, employeeGroupMembers);
        }

        private async Task<(string groupId, EmployeeGroupTransactionResult transactionResult)> SaveEmployeeGroupDataAsync(EmployeeGroup employeeGroup, List<EmployeeGroupMember> employeeGroupMembers)
        {
            var newGroup = new EmployeeGroup();
            var employeeGroupTransactionResult = new EmployeeGroupTransactionResult();

            employeeGroup.UpdateDate = DateTime.Now.ToUniversalTime();
            employeeGroup.IsSynced = false;
            int userInfoId;
            // A UserID that does not parse is stored as 0, which IsAdminMadeGroup counts as
            // admin-made, so later edits and deletes of that group are refused.
            employeeGroup.UserID = Int32.TryParse(UserInfo.UserID, out userInfoId) ? userInfoId : 0;
            employeeGroup.UserNo = UserInfo.UserName;
            employeeGroup.ClientNo = UserInfo.ClientID;
            newGroup = (await _dbOperations.SaveAsync(new List<EmployeeGroup>() { employeeGroup }, false))?.FirstOrDefault();
            if (newGroup != null)
            {
                // Only a group returned by SaveAsync is recorded as a success.
                employeeGroupTransactionResult.EmployeeGroupResult.SuccessResult.Add(newGroup);
            }

            foreach (var gm in employeeGroupMembers)
            {
                gm.EmployeeGroupID = newGroup.ID;
                gm.UpdateDate = DateTime.Now.ToUniversalTime();
                gm.UserNo = UserInfo.UserName;
                gm.ClientNo = UserInfo.ClientID;
                gm.IsSynced = false;
            }

            // The success list holds what SaveAsync returns, which may differ from the rows passed
            // in.
            foreach (var gm in await _dbOperations.SaveAsync(employeeGroupMembers, false))
            {
                employeeGroupTransactionResult.EmployeeGroupMemberResult.SuccessResult.Add(gm);
            }

            // Every member, in list order, is pushed as a recently used Employees item for the
            // current user.
            foreach (var m in employeeGroupMembers)
            {
                await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Employees), m.EmployeeNo, UserInfo);
            }

            return (newGroup.ID, employeeGroupTransactionResult);
        }

        /// <summary>
        /// Returns a list of employee groups based on the session user authorized to receive them.
        /// </summary>
        private async Task<IEnumerable<EmployeeGroup>> GetUserEmployeeGroupsAsync(System.Linq.Expressions.Expression<Func<EmployeeGroup, bool>> predicateParam = null, List<string> ids = null)
        {
            // The base filter is the user's client and company plus not deleted. An extra
            // predicate and an id list are ANDed onto it.
            var filterPredicate = PredicateBuilder.Create<EmployeeGroup>(o => o.ClientRowID == UserInfo.ClientRowID && o.CompanyRowID == UserInfo.CompanyRowID && o.IsDeleted == false);
            if (predicateParam != null)
            {
                filterPredicate = PredicateBuilder.And(filterPredicate, predicateParam);
            }
            if (!FLBusinessHelper.IsNullOrEmpty(ids))
            {
                // The id match is exact and case-sensitive.
                filterPredicate = PredicateBuilder.And(filterPredicate, o => ids.Contains(o.ID));
            }
            // Fetches every group and filters in memory through AsQueryable. The result is
            // deferred, so the filter runs each time the sequence is enumerated.
            return (await _dbOperations.GetAsync<EmployeeGroup>()).AsQueryable().Where(filterPredicate);
        }

        private bool IsAdminMadeGroup(EmployeeGroup group)
        {
            // A null or 0 UserID marks a group as admin-made; for example, UserID 5 is user-made.
            return group.UserID == 0 || group.UserID == null;
        }

        /// <summary>
        /// Collects error messages but returns only whether any exist, so callers learn nothing
        /// about which member failed. Member numbers are compared exactly against employee_no.
        /// </summary>
        private bool GroupViewModelIsValid(Group group, List<Employees> employees)
        {
            var validationErrors = new List<string>();
            if (String.IsNullOrWhiteSpace(group.GroupName)) { validationErrors.Add("GroupName was not provided"); }
            var employeeNos = employees.Select(o => o.employee_no).ToList();

            foreach (var m in group.GroupMembers)
            {
                if (!employeeNos.Contains(m.MemberNo))
                {
                    validationErrors.Add(GetMemberInvalidMessage(m.MemberNo, m.FullName));
                }
            }
            return !validationErrors.Any();
        }

        private string GetMemberInvalidMessage(string memberNo, string fullName)
        {
            return "Group member, '" + UtilityService.DisplayIDAndDescription(memberNo, fullName) + "' does not exist in the database.";
        }

        /// <summary>
        /// UserID here comes from SafeCastStringToNullableInt. SaveEmployeeGroupDataAsync later
        /// overwrites it with its own TryParse result.
        /// </summary>
        private EmployeeGroup MapGroupViewModelToEmployeeGroup(Group group)
        {
            return new EmployeeGroup
            {
                ID = group.GroupID,
                ClientRowID = UserInfo.ClientRowID,
                CompanyRowID = UserInfo.CompanyRowID,
                UserID = UtilityService.SafeCastStringToNullableInt(UserInfo.UserID),
                EEGroupDescription = group.GroupDescription,
                EEGroupName = group.GroupName
            };
        }

        private async Task<Group> MapEmployeeGroupDataToGroupViewModelAsync(EmployeeGroup employeeGroup, List<EmployeeGroupMember> employeeGroupMembers)
        {
            var group = new Group
            {
                GroupID = employeeGroup.ID,
                GroupName = employeeGroup.EEGroupName,
                GroupDescription = employeeGroup.EEGroupDescription,
                IsAdminMade = IsAdminMadeGroup(employeeGroup),
                GroupMembers = new List<GroupMember>()
            };

            var allGroupMemberEmployeeNos = employeeGroupMembers.Select(o => o.EmployeeNo);
            // Employee rows are limited to the user's company, so a member whose employee belongs
            // to another company is treated as missing.
            var casEmployeeRecords = (await _dbOperations.GetAsync<Employees>()).Where(o => allGroupMemberEmployeeNos.Contains(o.employee_no) && o.company_no == UserInfo.CompanyNo);
            var employeeNos = employeeGroupMembers.Select(o => o.EmployeeNo);
            // An open timecard has a StartTime after DateTime.MinValue, no StopTime, and is not
            // deleted.
            var allTimecardRecords = (await _dbOperations.GetAsync<Timecard>()).Where(o => employeeNos.Contains(o.EmployeeNo) && o.StartTime > DateTime.MinValue && o.StopTime == null && !o.IsDeleted);
            foreach (var groupMember in employeeGroupMembers.Where(o => o.EmployeeGroupID.Equals(employeeGroup.ID, StringComparison.OrdinalIgnoreCase)))
            {
                var casEmployee = casEmployeeRecords.Where(e => e.employee_no.Equals(groupMember.EmployeeNo, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // One member without an employee row makes the whole mapping throw, which fails
                // list reads and updates alike.
                if (casEmployee == null)
                {
                    throw new CriticalRecordNotFoundException(FLBusinessHelper.RecordNotFoundMessage("Employee '" + groupMember.EmployeeNo + "' was not found in the CAS database", "Key"));
                }
                // The display name is last name, then the suffix if present, a comma, then first
                // name. For example Smith, Jr and Ann give "Smith Jr, Ann"; with no suffix it
                // gives "Smith, Ann".
                var m = new GroupMember(casEmployee.employee_no, casEmployee.last_name + (!String.IsNullOrWhiteSpace(casEmployee.suffix) ? " " + casEmployee.suffix : String.Empty) + ", " + casEmployee.first_name);
                // When an employee has several open timecards, the first one found is used; with
                // none, the job number and timecard stay null.
                var timecardRecord = allTimecardRecords.Where(o => o.EmployeeNo == groupMember.EmployeeNo).FirstOrDefault();
                m.EmployeeClockedInJobNo = timecardRecord?.JobNo;
                m.EmployeeTimecard = timecardRecord;
                group.GroupMembers.Add(m);
            }
            group.GroupMembers = SortByName(group.GroupMembers);
            return group;
        }

        private List<GroupMember> SortByName(List<GroupMember> groupMembers)
        {
            // Uses the default string ordering on FullName.
            return groupMembers.OrderBy(m => m.FullName).ToList();
        }

        /// <summary>
        /// Member rows take the client and company from UserInfo, so they pass the same scoping
        /// filter used when members are read back.
        /// </summary>
        private EmployeeGroupMember MapEmployeeGroupMember(string employeeNo, string employeeGroupId)
        {
            return new EmployeeGroupMember
            {
                ClientRowID = UserInfo.ClientRowID,
                CompanyRowID = UserInfo.CompanyRowID,
                EmployeeGroupID = employeeGroupId,
                EmployeeNo = employeeNo
            };
        }
    }
}
