/*
 * Pairs one approval vote with the count of timecard images attached to its expense.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Shared.Models.Expenses
{
    public class ApprovalVoteExpenseModel
    {
		public ApprovalGroupApprovalVote ApprovalVote { get; set; }
		public int ImageCount { get; set; }

	}
}
