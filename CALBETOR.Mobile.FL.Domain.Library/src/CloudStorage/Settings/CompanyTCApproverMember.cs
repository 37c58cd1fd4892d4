/*
 * Assigns one member, by its string MemberID, to the company timecard approver row whose key is
 * held in the int CompanyTcApproverID.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class CompanyTCApproverMember : CloudSyncTable, IBaseTable
    {
        public string ClientRowID { get; set; }
        public string CompanyRowID { get; set; }
        public int CompanyTcApproverID { get; set; }
        public string MemberID { get; set; }
    }
}
