/*
 * Group member that can carry an employee timecard and a selection flag, which starts out
 * selected.
 */
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class GroupMember : CasSettings.GroupMember
    {
        public Timecard EmployeeTimecard { get; set; }
        public bool IsSelected { get; set; } = true;

        /// <summary>
        /// Needed because declaring the two-argument constructor removes the implicit parameterless
        /// one.
        /// </summary>
        public GroupMember()
        {
        }

        /// <summary>
        /// Passes the member number and full name straight to the base constructor.
        /// </summary>
        public GroupMember(string memberNo, string fullName) : base(memberNo, fullName)
        {
        }
    }
}
