/*
 * Models a group for display, with its members. Each member carries a combined label, and may also
 * carry a timecard and a clock-in job.
 */
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class Group : IRecentlyUsedItems
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public string GroupDescription { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsAdminMade { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until set.
        /// </summary>
        public List<GroupMember> GroupMembers { get; set; }
        public int? RecentlyUsedOrder { get; set; }

    }

    public class GroupMember
    {
        public string MemberNo { get; set; }
        public string FullName { get; set; }
        public string FullDescription { get; set; }
        public string EmployeeClockedInJobNo { get; set; }
        public Timecard EmployeeTimecard { get; set; }
        
        /// <summary>
        /// This constructor leaves FullDescription null; only the two-argument constructor builds
        /// it.
        /// </summary>
        public GroupMember() { }

        public GroupMember(string memberNo, string fullName)
        {
            MemberNo = memberNo;
            FullName = fullName;
            // Only MemberNo is trimmed: " 12 " with "Name" gives "12 - Name". A null memberNo
            // throws here, because Trim is called on it.
            FullDescription = MemberNo.Trim() + " - " + FullName;
        }
    }
}
