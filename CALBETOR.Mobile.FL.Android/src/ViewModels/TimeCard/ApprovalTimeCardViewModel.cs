using System;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.ViewModels.TimeCard
{
    /// <summary>
    /// Time card shown for approval, with its votes.
    /// </summary>
    public class ApprovalTimeCardViewModel
    {
        public Byte CurrentUserStatus { get; set; }

        public String Description { get; set; }

        public List<ApprovalGroupApprovalVote> Approvals { get; set; }

        /// <summary>
        /// Display rank of a group's status: unreviewed first, then rejected, then approved.
        /// </summary>
        public enum StatusOrder
        {
            None,
            Pending,
            Rejected,
            Approved
        }
    }
}
