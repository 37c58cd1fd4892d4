/*
 * Links one member, keyed by a string MemberID, to the approval group named in ApprovalGroupID.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ApprovalGroupMember : CloudSyncTable, IBaseTable
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int ApprovalGroupID { get; set; }
        /// <summary>
        /// This is a string, unlike the int UserID that approvers use.
        /// </summary>
        public string MemberID { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
    }
}
