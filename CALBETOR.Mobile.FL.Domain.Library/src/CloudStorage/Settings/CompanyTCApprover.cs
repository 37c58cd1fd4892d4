/*
 * Names one timecard approver for a company and keeps both the approver's user ID and user name on
 * the row.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class CompanyTCApprover : CloudSyncTable, IBaseTable
    {
        public string ClientRowID { get; set; }
        public string CompanyRowID { get; set; }
        public int ApproverUserID { get; set; }
        public string ApproverUserName { get; set; }
    }
}
