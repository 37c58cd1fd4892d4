/*
 * Keeps an ordered, in-memory list of expense approval items plus a start position; callers
 * replace the list wholesale, look up an item's index by its ApprovalVote ID, and remove items by
 * that index.
 */
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    /// <seealso cref="Android.Arch.Lifecycle.ViewModel" />
    public class ManageExpenseApprovalsViewModel : ViewModel
    {
        IExpenseService _expenseService;
        IApprovalsService _approvalsService;

        //Properties
        public List<ApprovalVoteExpenseModel> ExpenseApprovalList { get; private set; }

        public int StartPostionIndex { get; private set; }

        public ManageExpenseApprovalsViewModel(IExpenseService expenseService, IApprovalsService approvalsService) : base()
        {
            _approvalsService = approvalsService;
            _expenseService = expenseService;
            ExpenseApprovalList = new List<ApprovalVoteExpenseModel>();
        }

        /// <summary>
        /// Keeps the same list instance, clearing it before copying the new items in.
        /// </summary>
        public void SetExpenseApprovalList(List<ApprovalVoteExpenseModel> approvalList)
        {
            ExpenseApprovalList.Clear();
            ExpenseApprovalList.AddRange(approvalList);
        }

        public void SetStartPositionIndex(int index)
        {
            StartPostionIndex = index;
        }

        public int GetActiveApprovalIndex(ApprovalVoteExpenseModel approval)
        {
            // IDs are compared ignoring case; -1 comes back when nothing matches, which
            // RemoveApproval treats as a no-op.
            return ExpenseApprovalList.FindIndex(x => x.ApprovalVote.ID.Equals(approval.ApprovalVote.ID, System.StringComparison.OrdinalIgnoreCase));
        }

        public void RemoveApproval(int index)
        {
            // Negative indexes are skipped, but an index past the end still throws from RemoveAt.
            if(index > -1)
            {
                ExpenseApprovalList.RemoveAt(index);
            }
        }
    }
}
