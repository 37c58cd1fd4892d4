/*
 * Links one user, by the int UserID, as an approver of the approval group named in
 * ApprovalGroupID.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ApprovalGroupApprover: CloudSyncTable, IBaseTable
    {
        /// <summary>
        /// This is the key of the link row itself, separate from the group key in ApprovalGroupID.
        /// </summary>
        public int ApprovalGroupApproverID { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int ApprovalGroupID { get; set; }
        public int UserID { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
    }
}
