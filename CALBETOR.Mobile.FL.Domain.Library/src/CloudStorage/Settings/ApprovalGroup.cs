/*
 * Describes an approval group row, with its vote method, audit names, and the approver and member
 * lists attached to it.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ApprovalGroup : CloudSyncTable, IBaseTable
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public byte ApprovalVoteMethod { get; set; }
        public bool IsGroupUpdated { get; set; }
        public string CreatedBy { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// Unlike the lists in the grid response, these two lists have no initializer and stay null
        /// until assigned.
        /// </summary>
        public List<ApprovalGroupApprover> GroupApprovers { get; set; }
        public List<ApprovalGroupMember> GroupMembers { get; set; }
    }
}
