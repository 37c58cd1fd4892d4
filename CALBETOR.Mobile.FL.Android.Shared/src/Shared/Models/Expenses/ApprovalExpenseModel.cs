/*
 * Groups expense approval votes under one description, with a byte status for the current user.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Shared.Models.Expenses
{
    public class ApprovalExpenseModel
    {
        public Byte CurrentUserStatus { get; set; }
        public string Description { get; set; }
        public List<ApprovalVoteExpenseModel> Approvals { get; set; }
    }
}
