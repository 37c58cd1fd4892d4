/*
 * Groups a flat list of expense approval votes into sections for an Android expandable list, keyed
 * by approval status plus job, employee or expense category name. It binds group and child rows
 * with amounts, date ranges and selection checkboxes. NotifyDataSetChanged rebuilds the grouped
 * list from the source list through PerformSort before the base refresh, so each refresh reflects
 * the current SortBy. Checkbox callbacks from the view holders write IsSelected into the shared
 * approval models and then trigger that refresh. GroupCount stays zero until PerformSort or
 * NotifyDataSetChanged first runs, because the constructor leaves the grouped list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Expense;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using JavaObject = Java.Lang.Object;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
	public class ViewExpenseApprovalsExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
	{
		/// <summary>
		/// Source list held by reference and regrouped on every refresh, so items the caller adds
		/// or removes appear at the next NotifyDataSetChanged.
		/// </summary>
		private List<ApprovalVoteExpenseModel> _approvalList;
		/// <summary>
		/// Grouped view of _approvalList that every position-based member indexes; it is replaced
		/// wholesale by PerformSort, never edited in place.
		/// </summary>
		private List<ApprovalExpenseModel> _sortedApprovalList;

		/// <summary>
		/// May be null, in which case every category name lookup yields null instead of throwing.
		/// </summary>
		private List<ExpenseCategory> _expenseCategoryList;
		private Context _context;

        #region Public Properties

		/// <summary>
		/// Changing this alone does nothing visible; the groups are rebuilt only on the next
		/// PerformSort or NotifyDataSetChanged.
		/// </summary>
		public Enumerations.SortBy SortBy { get; set; } = Enumerations.SortBy.Employee;

        #endregion

	    #region Events

		/// <summary>
		/// Carries the clicked child's index within its group together with that group's whole
		/// approval list, so a handler can page through siblings.
		/// </summary>
		public class ExpenseApprovalEventArgs : EventArgs
		{
			public int Position { get; set; }
			public List<ApprovalVoteExpenseModel> Approvals { get; set; }

			public ExpenseApprovalEventArgs(int position, List<ApprovalVoteExpenseModel> approvals)
			{
				Position = position;
				Approvals = approvals;
			}
		}

		public event EventHandler<ExpenseApprovalEventArgs> OnItemClicked;
		public event EventHandler<ApprovalGroupApprovalVote> OnItemDeleted;

        #endregion

        #region Constructor

		public ViewExpenseApprovalsExpandableAdapter(
			List<ApprovalVoteExpenseModel> approvalList,
			List<ExpenseCategory> expenseCategoryList,
			Context context)
		{
			_sortedApprovalList = new List<ApprovalExpenseModel>();
			_approvalList = approvalList;
			_expenseCategoryList = expenseCategoryList;
			_context = context;
		}

        #endregion

        #region Adapter Implementation

		public override int GroupCount => _sortedApprovalList?.Count ?? 0;

		/// <summary>
		/// Ids are positional, and regrouping on each refresh shifts positions, so ids cannot be
		/// stable across refreshes.
		/// </summary>
		public override bool HasStableIds => false;

		/// <summary>
		/// Sorting must come before the base call so the list view re-reads counts and rows against
		/// the new groups.
		/// </summary>
		public override void NotifyDataSetChanged()
		{
			PerformSort();
			base.NotifyDataSetChanged();
		}

		public override JavaObject GetChild(int groupPosition, int childPosition)
		{
			return new JavaObjectWrapper<ApprovalVoteExpenseModel>
			{
				Obj = _sortedApprovalList[groupPosition].Approvals[childPosition]
			};
		}

		/// <summary>
		/// Each branch first orders votes by TimecardTime (null counts as DateTime.MinValue, so
		/// undated votes come first). GroupBy then keeps that order inside each group. Groups are
		/// finally ordered by status rank, then by Description with DescriptionIdComparer. For
		/// example, two unreviewed votes for employee A at 9:00 and 8:00 form one group with the
		/// 8:00 vote as child 0.
		/// </summary>
		public void PerformSort()
		{
			switch (SortBy)
			{
				case Enumerations.SortBy.Job:
					_sortedApprovalList =
						_approvalList
						.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new
						{
							CurrentUserStatus = x.ApprovalVote.CurrentUserStatus,
							Description = x.ApprovalVote.job_full_description
						})
						.Select(x =>
							new ApprovalExpenseModel
							{
								CurrentUserStatus = x.Key.CurrentUserStatus,
								Description = x.Key.Description,
								Approvals = x.ToList()
							})
							.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
							.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					break;
				case Enumerations.SortBy.Employee:
					_sortedApprovalList =
						_approvalList
						.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new
						{
							CurrentUserStatus = x.ApprovalVote.CurrentUserStatus,
							Description = x.ApprovalVote.employee_full_description
						})
						.Select(x =>
							new ApprovalExpenseModel
							{
								CurrentUserStatus = x.Key.CurrentUserStatus,
								Description = x.Key.Description,
								Approvals = x.ToList()
							})
							.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
							.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					break;
				// Groups by category ID but titles by looked-up name, so two IDs sharing a name,
				// or both missing from the list, give separate groups with the same title.
				case Enumerations.SortBy.ExpenseCategory:
					_sortedApprovalList =
						_approvalList
						.OrderBy(x => x.ApprovalVote.TimecardTime ?? DateTime.MinValue)
						.GroupBy(x => new
						{
							CurrentUserStatus = x.ApprovalVote.CurrentUserStatus,
							ExpenseCategoryID = x.ApprovalVote.ExpenseCategoryID
						})
						.Select(x =>
							new ApprovalExpenseModel
							{
								CurrentUserStatus = x.Key.CurrentUserStatus,
								Description = _expenseCategoryList?.Find(e => e.ExpenseCategoryID == x.Key.ExpenseCategoryID)?.Name,
								Approvals = x.ToList()
							})
							.OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
							.ThenBy(x => x.Description, new DescriptionIdComparer())
						.ToList();
					break;
				// Any other SortBy value leaves the previous grouping untouched.
				default:
					break;
			}
		}

		/// <summary>
		/// Maps a raw approval status to its StatusOrder rank for group ordering; any status not
		/// listed falls back to None.
		/// </summary>
		private int GetStatusOrder(byte status)
		{
			var order = (int)ApprovalTimeCardViewModel.StatusOrder.None;

			switch (status)
			{
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Unreviewed:
					order = (int)ApprovalTimeCardViewModel.StatusOrder.Pending;
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
					order = (int)ApprovalTimeCardViewModel.StatusOrder.Rejected;
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
					order = (int)ApprovalTimeCardViewModel.StatusOrder.Approved;
					break;
				default:
					break;
			}

			return order;
		}

		/// <summary>
		/// Packs the group and child positions into one long using the base adapter helper.
		/// </summary>
		public override long GetChildId(int groupPosition, int childPosition)
		{
			return GetCombinedChildId(groupPosition, childPosition);
		}

		public override int GetChildrenCount(int groupPosition)
		{
			// The null-conditional only guards a null list; an out-of-range group position still
			// throws.
			return _sortedApprovalList?[groupPosition].Approvals.Count ?? 0;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			ExpenseApprovalListChildViewHolder viewHolder = null;
			var approval = _sortedApprovalList[groupPosition].Approvals[childPosition];

			// A row view is inflated and given a holder only on first use; recycled views reuse
			// the holder stored in Tag, and the holder is wired to the child overload of
			// OnCheckedChanged.
			if (convertView == null)
			{
				convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_expense_list_child, parent, false);
				viewHolder = new ExpenseApprovalListChildViewHolder(convertView, OnCheckedChanged);
				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = convertView.Tag as ExpenseApprovalListChildViewHolder;
			}

			viewHolder.DeleteButton.Visibility = ViewStates.Gone;
			viewHolder.UpdatePosition(groupPosition, childPosition);
			// Shows month/day/year followed by the abbreviated weekday name, or blank when the
			// vote has no time.
			viewHolder.ChildCheckbox.Text = approval.ApprovalVote.TimecardTime.HasValue ? approval.ApprovalVote.TimecardTime.Value.ToString("MM/dd/yyyy - ddd") : "";
			// Formats as currency with two decimals in the current culture.
			viewHolder.HoursTextView.Text = approval.ApprovalVote.Amount.ToString("C2");
			viewHolder.SubmittedByLabelTextView.Text = _context.Resources.GetString(Resource.String.submitted_by);
			viewHolder.SubmittedByTextView.Text = approval.ApprovalVote.CreatedBy;

			viewHolder.AttachmentImage.Visibility = approval.ImageCount == 0 ? ViewStates.Invisible : ViewStates.Visible;

			// The two detail fields show the attributes not used for grouping: Employee sorting
			// shows job and category, and category sorting shows employee and job.
			switch (SortBy)
			{
				case Enumerations.SortBy.Job:
					viewHolder.DetailOneTextView.Text = approval.ApprovalVote.employee_full_description;
					viewHolder.DetailTwoTextView.Text = _expenseCategoryList?.Find(e => e.ExpenseCategoryID == approval.ApprovalVote.ExpenseCategoryID)?.Name;
					viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.employee);
					viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.expense_category);
					break;
				case Enumerations.SortBy.Employee:
					viewHolder.DetailOneTextView.Text = approval.ApprovalVote.job_full_description;
					viewHolder.DetailTwoTextView.Text = _expenseCategoryList?.Find(e => e.ExpenseCategoryID == approval.ApprovalVote.ExpenseCategoryID)?.Name;
					viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.job);
					viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.expense_category);
					break;
				case Enumerations.SortBy.ExpenseCategory:
					viewHolder.DetailOneTextView.Text = approval.ApprovalVote.employee_full_description;
					viewHolder.DetailTwoTextView.Text = approval.ApprovalVote.job_full_description;
					viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.employee);
					viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.job);
					break;
				default:
					break;
			}

			// Checked is assigned between the holder's UpdateCheckedChange(false) and (true)
			// calls, bracketing the programmatic change. Only the stored IsSelected value is then
			// written to the checkbox.
			viewHolder.UpdateCheckedChange(false);
			viewHolder.ChildCheckbox.Checked = approval.ApprovalVote.IsSelected;
			viewHolder.UpdateCheckedChange(true);

			return convertView;
		}

		public override JavaObject GetGroup(int groupPosition)
		{
			return new JavaObjectWrapper<string>
			{
				Obj = _sortedApprovalList[groupPosition].Description
			};
		}

		/// <summary>
		/// Plain position, which matches HasStableIds being false.
		/// </summary>
		public override long GetGroupId(int groupPosition)
		{
			return groupPosition;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			ViewTimeCardApprovalListGroupViewHolder viewHolder = null;
			var group = _sortedApprovalList[groupPosition];
			// The previous group is used only to decide whether this group starts a new status
			// run.
			var previous = groupPosition <= 0 ? null : _sortedApprovalList[groupPosition - 1];

			if (convertView == null)
			{
				convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_approval_list_group, parent, false);
				viewHolder = new ViewTimeCardApprovalListGroupViewHolder(convertView, OnCheckedChanged);
				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = convertView.Tag as ViewTimeCardApprovalListGroupViewHolder;
			}

			viewHolder.UpdatePosition(groupPosition);

			// Min and Max over nullable dates skip nulls, so they are null only when no vote in
			// the group has a date; then the detail text is not set.
			var startDate = group.Approvals.Select(x => x.ApprovalVote.TimecardDate).Min();
			var endDate = group.Approvals.Select(x => x.ApprovalVote.TimecardDate).Max();

			if (startDate != null && endDate != null)
			{
				// A multi-day group shows a range in the culture's short date format, and a
				// single-day group shows the date with its weekday.
				if (startDate.Value != endDate.Value)
				{
					viewHolder.DetailTextView.Text = $"{ startDate.Value.ToShortDateString()} - { endDate.Value.ToShortDateString()}";
				}
				else
				{
					viewHolder.DetailTextView.Text = startDate.Value.ToString("MM/dd/yyyy - ddd") + ""; ;
                }
			}
			
			viewHolder.TitleTextView.Text = group.Description;
			// The header amount is the sum of every child amount in the group.
			viewHolder.HoursTextView.Text = group.Approvals.Sum(x => x.ApprovalVote.Amount).ToString("C2") + " ";

			// The status header shows only on the first group of each run. For statuses
			// [Unreviewed, Unreviewed, PendingApproval], groups 0 and 2 show it, which relies on
			// PerformSort placing equal statuses next to each other.
			if (previous == null || previous.CurrentUserStatus != group.CurrentUserStatus)
			{
				viewHolder.StatusTextView.Text = GetStatusDescription(group.CurrentUserStatus);
				viewHolder.StatusTextView.Visibility = ViewStates.Visible;
			}
			else
			{
				viewHolder.StatusTextView.Text = string.Empty;
				viewHolder.StatusTextView.Visibility = ViewStates.Gone;
			}

			viewHolder.UpdateCheckedChange(false);
			// The group box is checked only when no child is unselected; groups built by GroupBy
			// always have at least one child.
			viewHolder.GroupCheckBox.Checked = !group.Approvals.Any(x => !x.ApprovalVote.IsSelected);
			viewHolder.UpdateCheckedChange(true);

			// Assumes the parent passed in is the ExpandableListView itself.
			if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
			{
				viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.arrow);
			}
			else
			{
				viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.forward_gray_arrow);
			}

			return convertView;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			return true;
		}

		/// <summary>
		/// Returning true marks the click as handled. The handler receives the group's list and the
		/// child index, not a single approval.
		/// </summary>
		public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
		{
			var approvals = _sortedApprovalList[groupPosition].Approvals;
			OnItemClicked?.Invoke(this, new ExpenseApprovalEventArgs(childPosition, approvals));
			return true;
		}

		#endregion

		#region Check Box Action

		/// <summary>
		/// Positions are resolved against the current grouping at call time. The full refresh that
		/// follows regroups everything, so the row may move.
		/// </summary>
		private void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
		{
			var approval = _sortedApprovalList[groupPosition].Approvals[childPosition];
			approval.ApprovalVote.IsSelected = isChecked;

			NotifyDataSetChanged();
		}

		/// <summary>
		/// Group toggle sets the same selection on every child of that group; the refresh then
		/// recomputes the group box from its children.
		/// </summary>
		private void OnCheckedChanged(int position, bool isChecked)
		{
			_sortedApprovalList[position].Approvals.ForEach(x => x.ApprovalVote.IsSelected = isChecked);

			NotifyDataSetChanged();
		}

		#endregion

		#region Utility

		/// <summary>
		/// Uses the same three statuses as GetStatusOrder; any other status yields an empty string,
		/// so the header shows blank text.
		/// </summary>
		private string GetStatusDescription(byte status)
		{
			var description = string.Empty;

			switch (status)
			{
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Unreviewed:
					description = _context.Resources.GetString(Resource.String.status_pending);
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
					description = _context.Resources.GetString(Resource.String.status_rejected);
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
					description = _context.Resources.GetString(Resource.String.status_approved);
					break;
				default:
					break;
			}

			return description;
		}

        #endregion
	}
}
