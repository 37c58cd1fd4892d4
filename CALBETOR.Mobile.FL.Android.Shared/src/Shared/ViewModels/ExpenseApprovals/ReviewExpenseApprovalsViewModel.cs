/*
 * Holds the expense approval votes a reviewer can act on and shapes them for a grouped, expandable
 * list. Loading fetches pending-rejected and pending-approved votes from the approvals service and
 * wraps each with its image count from the expense service. It then loads the expense categories
 * used for naming. PerformSort must run after loading to build SortedApprovalList, which the list
 * helpers index by group and child position. Selection methods set IsSelected on the votes in
 * ApprovalList, and submitting sends the selected votes before reloading the page data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
	public class ReviewExpenseApprovalsViewModel : ViewModel
	{
		private IExpenseService _expenseService;
		private IApprovalsService _approvalsService;
		private ISyncService _syncService;

		/// <summary>
		/// Flat list of every loaded vote and the source for sorting, selection and submission;
		/// BuildExpenseVoteModels clears and refills this same list rather than replacing it.
		/// </summary>
		public List<ApprovalVoteExpenseModel> ApprovalList { get; private set; }
		/// <summary>
		/// Null until PerformSort first runs, so group and child counts read as zero before then.
		/// </summary>
		public List<ApprovalExpenseModel> SortedApprovalList { get; private set; }
		public List<ExpenseCategory> ExpenseCategoryList { get; private set; }
		/// <summary>
		/// Picks both the grouping key in PerformSort and which text the detail helpers return;
		/// changing it does not regroup anything until PerformSort is called again.
		/// </summary>
		public SortBy SortBy { get; set; } = SortBy.Job;
		public int GetGroupCount =>
			SortedApprovalList?.Count ?? 0;

		public ReviewExpenseApprovalsViewModel(IApprovalsService approvalsService, IExpenseService expenseService, ISyncService syncService)
		{
			_approvalsService = approvalsService;
			_expenseService = expenseService;
			_syncService = syncService;
			ApprovalList = new List<ApprovalVoteExpenseModel>();
		}

		/// <summary>
		/// Categories load after the approvals, so a category sort needs this call to finish before
		/// PerformSort can show category names.
		/// </summary>
		public async Task LoadPageDataAsync()
		{
			await ReloadExpenseApprovalsAsync();
			await LoadExpenseCatagoriesAsync();
		}

		public void PerformSort()
		{
			switch (SortBy)
			{
				case SortBy.Job:
					// Ordering by time before grouping keeps each group's children in time order,
					// because GroupBy keeps source order; a missing time counts as
					// DateTime.MinValue and comes first. Groups are keyed by status plus job, so
					// one job yields two groups if its votes differ in status, and groups are then
					// ordered by status rank and description.
					SortedApprovalList = ApprovalList.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new { x.ApprovalVote.CurrentUserStatus, x.ApprovalVote.job_full_description })
						.Select(x => new ApprovalExpenseModel
						{
							CurrentUserStatus = x.Key.CurrentUserStatus,
							Description = x.Key.job_full_description,
							Approvals = x.ToList()
						})
						.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
						.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					return;
				case SortBy.Employee:
					SortedApprovalList = ApprovalList.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new { x.ApprovalVote.CurrentUserStatus, x.ApprovalVote.employee_full_description })
						.Select(x => new ApprovalExpenseModel
						{
							CurrentUserStatus = x.Key.CurrentUserStatus,
							Description = x.Key.employee_full_description,
							Approvals = x.ToList()
						})
						.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
						.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					return;
				case SortBy.ExpenseCategory:
					SortedApprovalList = ApprovalList.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new { x.ApprovalVote.CurrentUserStatus, x.ApprovalVote.ExpenseCategoryID })
						.Select(x => new ApprovalExpenseModel
						{
							CurrentUserStatus = x.Key.CurrentUserStatus,
							Description = ExpenseCategoryList?.Find(e => e.ExpenseCategoryID == x.Key.ExpenseCategoryID)?.Name,
							Approvals = x.ToList()
						})
						.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
						.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					return;
			}
		}

		public void SelectAll()
		{
			ApprovalList.ForEach(x => x.ApprovalVote.IsSelected = true);
		}

		public void SelectNone()
		{
			ApprovalList.ForEach(x => x.ApprovalVote.IsSelected = false);
		}

		public void SelectUnreviewed()
		{
			// Adds to the current selection without clearing votes already selected.
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.Unreviewed).ToList().ForEach(x => x.ApprovalVote.IsSelected = true);
		}

		public void SelectRejected()
		{
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.PendingRejected).ToList().ForEach(x => x.ApprovalVote.IsSelected = true);
		}

		public void SelectApproved()
		{
			ApprovalList.Where(x => x.ApprovalVote.Status == (byte)StatusOfApprovalRecord.PendingApproval).ToList().ForEach(x => x.ApprovalVote.IsSelected = true);
		}

		public async Task ReloadExpenseApprovalsAsync()
		{
			var voteList = new List<ApprovalGroupApprovalVote>();

			// Fetches rejected votes first, then approved ones, off the calling thread; only these
			// two service calls fill the list.
			await Task.Run(async () =>
			{
				voteList.Clear();
				voteList.AddRange(await _approvalsService.GetPendingRejectedExpenseApprovalsAsync());
				voteList.AddRange(await _approvalsService.GetPendingApprovedExpenseApprovalsAsync());
			});

			await BuildExpenseVoteModels(voteList);
		}

		public async Task<int> GetExpenseImageCountAsync(Guid tcRecordID)
		{
			return await _expenseService.GetTimecardImageCount(tcRecordID);
		}

		#region Expandable List View Helpers

		public string GetDetailOneText(int groupPosition, int childPosition)
		{
			var textValue = string.Empty;
			// Both positions must fall inside the built SortedApprovalList, otherwise the indexing
			// throws.
			var approvalVote = SortedApprovalList[groupPosition].Approvals[childPosition];
			switch (SortBy)
			{
				case SortBy.Job:
					textValue = approvalVote.ApprovalVote.employee_full_description;
					break;
				case SortBy.Employee:
					textValue = approvalVote.ApprovalVote.job_full_description;
					break;
				case SortBy.ExpenseCategory:
					textValue = approvalVote.ApprovalVote.employee_full_description;
					break;
			}

			return textValue;
		}

		public string GetDetailTwoText(int groupPosition, int childPosition)
		{
			var textValue = string.Empty;
			var expVote = SortedApprovalList[groupPosition].Approvals[childPosition];
			switch (SortBy)
			{
				case SortBy.Job:
					// Detail two shows the category for job and employee sorts and the job for a
					// category sort, so neither detail line repeats the group's own key.
					textValue = ExpenseCategoryList?.Find(e => e.ExpenseCategoryID == expVote.ApprovalVote.ExpenseCategoryID)?.Name;
					break;
				case SortBy.Employee:
					textValue = ExpenseCategoryList?.Find(e => e.ExpenseCategoryID == expVote.ApprovalVote.ExpenseCategoryID)?.Name;
					break;
				case SortBy.ExpenseCategory:
					textValue = expVote.ApprovalVote.job_full_description;
					break;
			}

			return textValue;
		}

		/// <summary>
		/// Returns the caption that pairs with GetDetailOneText for the current sort.
		/// </summary>
		public string GetDetailOneLabelText(int groupPosition, int childPosition)
		{
			var textValue = string.Empty;
			var expVote = SortedApprovalList[groupPosition].Approvals[childPosition];
			switch (SortBy)
			{
				case SortBy.Job:
					textValue = "Employee: ";
					break;
				case SortBy.Employee:
					textValue = "Job: ";
					break;
				case SortBy.ExpenseCategory:
					textValue = "Employee: ";
					break;
			}

			return textValue;
		}

		public string GetDetailTwoLabelText(int groupPosition, int childPosition)
		{
			var textValue = string.Empty;
			var expVote = SortedApprovalList[groupPosition].Approvals[childPosition];
			switch (SortBy)
			{
				case SortBy.Job:
					textValue = "Expense Category: ";
					break;
				case SortBy.Employee:
					textValue = "Expense Category: ";
					break;
				case SortBy.ExpenseCategory:
					textValue = "Job: ";
					break;
			}

			return textValue;
		}

		public int GetChildCount(int groupPosition)
		{
			// Returns 0 before the first sort, but a group position out of range still throws.
			return SortedApprovalList?[groupPosition].Approvals.Count ?? 0;
		}
		#endregion

		public List<ApprovalGroupApprovalVote> GetSelectedExpenseApprovals()
		{
			return ApprovalList.Select(e => e.ApprovalVote)
					.Where(e => e.IsSelected).ToList();
		}

		#region Private Methods

		private async Task LoadExpenseCatagoriesAsync()
		{
			ExpenseCategoryList = await _expenseService.GetExpenseCategoriesAsync();
		}

		/// <summary>
		/// Each vote costs one awaited image-count call, made one after another, so load time grows
		/// with the number of votes.
		/// </summary>
		private async Task BuildExpenseVoteModels(List<ApprovalGroupApprovalVote> voteList)
		{
			ApprovalList.Clear();

			foreach (var v in voteList)
			{
				ApprovalList.Add(new ApprovalVoteExpenseModel
				{
					ApprovalVote = v,
					ImageCount = await GetExpenseImageCountAsync(v.TimecardRecordID)
				});
			}
		}

		/// <summary>
		/// Gives the group rank: unreviewed 1, pending rejected 2, pending approval 3; any other
		/// status maps to 0 and so sorts ahead of these.
		/// </summary>
		private int GetStatusOrder(byte status)
		{
			var order = 0;
			switch (status)
			{
				case (byte)StatusOfApprovalRecord.Unreviewed:
					order = 1;
					break;
				case (byte)StatusOfApprovalRecord.PendingRejected:
					order = 2;
					break;
				case (byte)StatusOfApprovalRecord.PendingApproval:
					order = 3;
					break;
			}

			return order;
		}
		#endregion

		public async Task<bool> SubmitExpensesAsync()
		{
			// Snapshot of the selected votes; its IDs drive the removal below.
			var approvalList = ApprovalList.Where(e => e.ApprovalVote.IsSelected)
							.Select(x => x.ApprovalVote).ToList();

			if (await _approvalsService.SubmitApprovalsAsync(approvalList))
			{
				// On success, drops the submitted votes by ID and reloads; the reload does not
				// rerun PerformSort, so SortedApprovalList keeps the old groups until the caller
				// sorts again. On failure the list and selections stay as they were and false is
				// returned.
				ApprovalList.RemoveAll(x => approvalList.Select(a => a.ID).Contains(x.ApprovalVote.ID));
				await LoadPageDataAsync();
				return true;
			}

			return false;
		}
	}
}
