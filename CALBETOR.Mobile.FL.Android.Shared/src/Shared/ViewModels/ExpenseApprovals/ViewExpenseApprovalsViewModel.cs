/*
 * Holds the expense approval votes shown to a reviewer, with each vote's image count and the
 * expense categories. LoadPageDataAsync fills the vote list first, then the categories. Each
 * reload clears ApprovalList and rebuilds it from fresh service data. The Select methods set
 * IsSelected on the wrapped votes, and GetSelectedExpenseApprovals reads those flags back for
 * actions such as deletion.
 */
using System;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class ViewExpenseApprovalsViewModel : ViewModel
	{
		IExpenseService _expenseService;
		IApprovalsService _approvalsService;

		public List<ApprovalVoteExpenseModel> ApprovalList { get; private set; }
		public List<ApprovalExpenseModel> SortedApprovalList { get; private set; }
		public List<ExpenseCategory> ExpenseCategoryList { get; private set; }
		public SortBy SortBy { get; set; } = SortBy.Job;

		public ViewExpenseApprovalsViewModel(IExpenseService expenseService, IApprovalsService approvalsService)
		{
			_approvalsService = approvalsService;
			_expenseService = expenseService;

			ApprovalList = new List<ApprovalVoteExpenseModel>();
			ExpenseCategoryList = new List<ExpenseCategory>();
		}

		public async Task LoadPageDataAsync()
		{
			await ReloadExpenseApprovalsAsync();
			await LoadExpenseCatagoriesAsync();
		}

		/// <summary>
		/// Fetches unreviewed, then pending-rejected, then pending-approved votes in sequence off
		/// the calling thread, and concatenates them in that order before wrapping them.
		/// </summary>
		public async Task ReloadExpenseApprovalsAsync()
		{
			List<ApprovalGroupApprovalVote> voteList = new List<ApprovalGroupApprovalVote>();

			await Task.Run(async () =>
			{
				voteList.Clear();
				voteList.AddRange(await _approvalsService.GetUnreviewedExpenseApprovalsAsync());
				voteList.AddRange(await _approvalsService.GetPendingRejectedExpenseApprovalsAsync());
				voteList.AddRange(await _approvalsService.GetPendingApprovedExpenseApprovalsAsync());
			});

			await BuildExpenseVoteModels(voteList);
		}

		private async Task LoadExpenseCatagoriesAsync()
		{
			ExpenseCategoryList.Clear();
			ExpenseCategoryList.AddRange(await _expenseService.GetExpenseCategoriesAsync());
		}

		/// <summary>
		/// Clears the list first, so earlier models and any selection made on them are dropped.
		/// Image counts are awaited one vote at a time, with one service call each.
		/// </summary>
		private async Task BuildExpenseVoteModels(List<ApprovalGroupApprovalVote> voteList)
		{
			ApprovalList.Clear();

			foreach (ApprovalGroupApprovalVote vote in voteList)
			{
				ApprovalList.Add(new ApprovalVoteExpenseModel
				{
					ApprovalVote = vote,
					ImageCount = await GetExpenseImageCountAsync(vote.TimecardRecordID)
				});
			}
		}

		public async Task<int> GetExpenseImageCountAsync(Guid tcRecordID)
		{
			return await _expenseService.GetTimecardImageCount(tcRecordID);
		}

		public void SelectAll()
		{
			ApprovalList.ForEach(x => { x.ApprovalVote.IsSelected = true; });
		}

		public void SelectNone()
		{
			ApprovalList.ForEach(x => { x.ApprovalVote.IsSelected = false; });
		}

		/// <summary>
		/// Each status selector only adds to the current selection; call SelectNone first to select
		/// just that status.
		/// </summary>
		public void SelectUnReviewed()
		{
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.Unreviewed).ToList().ForEach(x => { x.ApprovalVote.IsSelected = true; });
		}

		public void SelectRejected()
		{
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.PendingRejected).ToList().ForEach(x => { x.ApprovalVote.IsSelected = true; });
		}

		public void SelectApproved()
		{
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.PendingApproval).ToList().ForEach(x => { x.ApprovalVote.IsSelected = true; });
		}

		/// <summary>
		/// Returns the vote objects themselves, in list order, so later changes to them show
		/// through.
		/// </summary>
		public List<ApprovalGroupApprovalVote> GetSelectedExpenseApprovals()
		{
			return ApprovalList.Select(e => e.ApprovalVote).Where(e => e.IsSelected).ToList();
		}

		public async Task<bool> DeleteExpenseApproval(List<string> idsToDelete)
		{
			return await _expenseService.DeleteExpenseApprovalByIDListAsync(idsToDelete);
		}
	}
}
