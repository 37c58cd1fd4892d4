/*
 * Shows time card approval votes in a two-level expandable list: each group is a status plus a job
 * or employee description, and each child is one vote. The raw approvals are grouped and ordered
 * into a view-model list on every NotifyDataSetChanged, so that call must come after construction
 * or a SortBy change before any rows appear. Group and child checkboxes write IsSelected onto the
 * approvals and re-notify, which regroups and redraws. Child taps and delete-button taps reach the
 * host through the OnItemClicked and OnItemDeleted events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Android.Enumerations;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ViewTimeCardApprovalsExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
	    /// <summary>
	    /// Raw list as given to the constructor; it is held by reference, so changes the caller
	    /// makes to it appear at the next NotifyDataSetChanged.
	    /// </summary>
	    private List<ApprovalGroupApprovalVote> _approvals;
	    /// <summary>
	    /// Grouped list that every position-based lookup indexes into; it is empty until the first
	    /// NotifyDataSetChanged, so GroupCount is 0 before then.
	    /// </summary>
	    private List<ApprovalTimeCardViewModel> _sortedApprovals;
	    public event EventHandler<TimeCardApprovalEventArgs> OnItemClicked;
	    public event EventHandler<ApprovalGroupApprovalVote> OnItemDeleted;
	    /// <summary>
	    /// Chooses the grouping key, but only takes effect at the next NotifyDataSetChanged.
	    /// </summary>
	    public SortBy SortBy { get; set; } = SortBy.Job;
		    
	    public ViewTimeCardApprovalsExpandableAdapter(List<ApprovalGroupApprovalVote> approvals)
	    {
		    _sortedApprovals = new List<ApprovalTimeCardViewModel>();
		    _approvals = approvals;
	    }

	    /// <summary>
	    /// Votes are first ordered by TimecardTime, with null treated as the earliest time, and
	    /// GroupBy keeps that order, so children in a group are ascending by date. Groups are then
	    /// ordered by status rank and description. For example, two votes on one job with statuses
	    /// Unreviewed and PendingApproval give two separate groups. A SortBy value other than Job
	    /// or Employee leaves the previous grouping unchanged.
	    /// </summary>
	    private void PerformSort()
	    {
		    switch (SortBy)
		    {
				case SortBy.Job:
					_sortedApprovals = _approvals
					                   .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
					                   .GroupBy(x => new { x.CurrentUserStatus, x.job_full_description })
					                   .Select(x => new ApprovalTimeCardViewModel
					                   {
						                   CurrentUserStatus = x.Key.CurrentUserStatus,
						                   Description = x.Key.job_full_description,
						                   Approvals = x.ToList()
					                   })
					                   .OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
					                   .ThenBy(x => x.Description, new DescriptionIdComparer())
					                   .ToList();
					break;
				case SortBy.Employee:
					_sortedApprovals = _approvals
					                   .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
					                   .GroupBy(x => new { x.CurrentUserStatus, x.employee_full_description })
					                   .Select(x => new ApprovalTimeCardViewModel
					                   {
						                   CurrentUserStatus = x.Key.CurrentUserStatus,
						                   Description = x.Key.employee_full_description,
						                   Approvals = x.ToList()
					                   })
					                   .OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
					                   .ThenBy(x => x.Description, new DescriptionIdComparer())
					                   .ToList();
					break;
		    }
	    }

	    public override int GroupCount => _sortedApprovals.Count;

	    /// <summary>
	    /// Ids are positions, which can shift after each regrouping.
	    /// </summary>
	    public override bool HasStableIds => false;

	    public override void NotifyDataSetChanged()
	    {
		    // Regrouping must happen before the base call so the list view reads the new groups
		    // when it refreshes.
		    PerformSort();
		    base.NotifyDataSetChanged();
	    }

	    public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
	    {
		    // The vote is wrapped so it can be returned as a Java object.
		    return new JavaObjectWrapper<ApprovalGroupApprovalVote>
		    {
			    Obj = _sortedApprovals[groupPosition].Approvals[childPosition]
		    };
	    }

	    public override long GetChildId(int groupPosition, int childPosition)
	    {
		    // Built from the positions, which matches GetGroupId returning the group position.
		    return GetCombinedChildId(groupPosition, childPosition);
	    }

	    public override int GetChildrenCount(int groupPosition)
	    {
		    return _sortedApprovals[groupPosition].Approvals.Count;
	    }

		/// <summary>
		/// Rows are recycled: a new layout and holder are inflated only when convertView is null;
		/// otherwise the holder stored in Tag is rebound.
		/// </summary>
		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
	    {
		    ViewTimeCardApprovalListChildViewHolder viewHolder = null;
		    var approval = _sortedApprovals[groupPosition].Approvals[childPosition];

		    if (convertView == null)
		    {
			    convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ViewTimeCardApprovalListChild, parent, false);
			    viewHolder = new ViewTimeCardApprovalListChildViewHolder(convertView, OnCheckedChanged);
			    convertView.Tag = viewHolder;
		    }
			else
			{
				viewHolder = convertView.Tag as ViewTimeCardApprovalListChildViewHolder;
			}
			// Only unreviewed votes can be deleted; Invisible rather than Gone keeps the row
			// layout the same width.
			if (approval.Status == (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Unreviewed)
			{
				viewHolder.DeleteButton.Visibility = ViewStates.Visible;
			}
			else
			{
				viewHolder.DeleteButton.Visibility = ViewStates.Invisible;
			}
			// A recycled holder must learn its new positions so its checkbox callback updates the
			// vote now shown.
			viewHolder.UpdatePosition(groupPosition, childPosition);
		    viewHolder.ChildCheckbox.Text = approval.TimecardTime.HasValue ? approval.TimecardTime.Value.ToString("MM/dd/yyyy - ddd"): "";
			// A zero Amount shows hours, for example 8 becomes "8.00 hrs"; otherwise Amount is
			// shown as currency in the current culture.
			viewHolder.HoursTextView.Text = approval.Amount == 0 ? approval.Hours.ToString("F2") + " hrs" : approval.Amount.ToString("C2") ?? "";
		    viewHolder.SubmittedByTextView.Text = approval.CreatedBy;
		    viewHolder.EmployeeTextView.Text = approval.employee_full_description;
		    viewHolder.JobTextView.Text = approval.job_full_description;
		    viewHolder.CostCodeTextView.Text = approval.cost_code_full_description;
		    viewHolder.EarnCodeTextView.Text = approval.earn_code_full_description;
		    viewHolder.PhaseTextView.Text = approval.phase_full_description;
			viewHolder.PhaseLinearLayout.Visibility = string.IsNullOrWhiteSpace(approval.phase_full_description) ? ViewStates.Gone : ViewStates.Visible;
			// The counter appears only for votes needing more than one approver, showing for
			// example "1/3".
			viewHolder.ApprovalCountLinearLayout.Visibility = approval.TotalRequiredApprovers > 1 ? ViewStates.Visible : ViewStates.Invisible;
		    viewHolder.ApprovalCountTextView.Text = $"{approval.TotalApprovals}/{approval.TotalRequiredApprovers}";

		    //Set checkbox
		    viewHolder.UpdateCheckedChange(false);
		    viewHolder.ChildCheckbox.Checked = approval.IsSelected;
		    viewHolder.UpdateCheckedChange(true);
			// A new listener is attached on every bind, so a recycled row reports the vote it
			// currently displays.
			viewHolder.DeleteButton.SetOnClickListener(new OnClickListener(() =>
	        {
	            OnItemDeleted?.Invoke(this, approval);
	        }));
		    return convertView;
	    }

		public override Java.Lang.Object GetGroup(int groupPosition)
	    {
		    return new JavaObjectWrapper<string>
		    {
			    Obj = _sortedApprovals[groupPosition].Description
		    };
	    }

		public override long GetGroupId(int groupPosition)
	    {
		    return groupPosition;
	    }

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
	    {
		    ViewTimeCardApprovalListGroupViewHolder viewHolder = null;
		    var group = _sortedApprovals[groupPosition];
		    // The previous group is needed to decide whether this group starts a new run of
		    // statuses.
		    var previousGroup = groupPosition > 0 ? _sortedApprovals[groupPosition - 1] : null;

		    if (convertView == null)
		    {
			    convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ViewTimeCardApprovalListGroup, parent, false);
			    viewHolder = new ViewTimeCardApprovalListGroupViewHolder(convertView, OnCheckedChanged);
			    convertView.Tag = viewHolder;
		    } else
		    {
				viewHolder = convertView.Tag as ViewTimeCardApprovalListGroupViewHolder;
		    }

		    viewHolder.UpdatePosition(groupPosition);

		    //Set detail (dates)
		    var minDate = group.Approvals.Min(x => x.TimecardTime);
		    var maxDate = group.Approvals.Max(x => x.TimecardTime);

		    if (minDate != null && maxDate != null)
		    {
			    // A date range uses short dates, for example "3/1/2024 - 3/5/2024", while a single
			    // date also shows the weekday.
			    if (minDate.Value != maxDate.Value)
			    {
					viewHolder.DetailTextView.Text = minDate.Value.ToShortDateString() + " - " + maxDate.Value.ToShortDateString();
			    }
			    else
			    {
					viewHolder.DetailTextView.Text = minDate.Value.ToString("MM/dd/yyyy - ddd") ?? "";
				}
		    }
		    
		    //Set Hours
		    viewHolder.TitleTextView.Text = group.Description;
		    // The total is the sum of Hours, even for votes whose rows show an Amount.
		    viewHolder.HoursTextView.Text = group.Approvals.Sum(x => x.Hours).ToString("F2") + " hrs";

		    //Set status label visibility
		    if (previousGroup == null || previousGroup.CurrentUserStatus != group.CurrentUserStatus)
		    {
			    viewHolder.StatusTextView.Text = GetStatusDescription(group.CurrentUserStatus);
			    viewHolder.StatusTextView.Visibility = ViewStates.Visible;
		    }
		    else
		    {
			    viewHolder.StatusTextView.Text = string.Empty;
			    viewHolder.StatusTextView.Visibility = ViewStates.Gone;
		    }

		    //Set checkbox
		    viewHolder.UpdateCheckedChange(false);
		    // The group box is checked only when no vote in the group is unselected.
		    viewHolder.GroupCheckBox.Checked = !group.Approvals.Any(x => !x.IsSelected);
		    viewHolder.UpdateCheckedChange(true);

		    //Set toggle
		    if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
		    {
			    viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_chevron_up);
		    }
		    else
		    {
			    viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_chevron_down);
		    }

		    return convertView;
		}
		    
	    /// <summary>
	    /// Selection is not part of any sort key, so the regrouping that follows keeps every group
	    /// and child at the same position.
	    /// </summary>
	    private void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
	    {
		    var approval = _sortedApprovals[groupPosition].Approvals[childPosition];
		    approval.IsSelected = isChecked;

		    NotifyDataSetChanged();
	    }

	    /// <summary>
	    /// Checking a group header selects or clears every vote in that group.
	    /// </summary>
	    private void OnCheckedChanged(int position, bool isChecked)
	    {
		    _sortedApprovals[position].Approvals.ForEach(x => { x.IsSelected = isChecked; });

		    NotifyDataSetChanged();
	    }

	    public override bool IsChildSelectable(int groupPosition, int childPosition)
	    {
		    return true;
	    }

	    /// <summary>
	    /// The handler receives the whole group list and the index of the tapped child. Returning
	    /// true marks the click as handled.
	    /// </summary>
	    public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
	    {
		    var approvals = _sortedApprovals[groupPosition].Approvals;
		    OnItemClicked?.Invoke(this, new TimeCardApprovalEventArgs(childPosition, approvals));

		    return true;
	    }
	    
	    /// <summary>
	    /// Gives each status a rank for ordering the groups; any status not listed here gets the
	    /// None rank.
	    /// </summary>
	    private int GetStatusOrder(byte status)
	    {
		    var rtn = (int)ApprovalTimeCardViewModel.StatusOrder.None;

		    switch (status)
		    {
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Unreviewed:
					rtn = (int) ApprovalTimeCardViewModel.StatusOrder.Pending;
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
					rtn = (int) ApprovalTimeCardViewModel.StatusOrder.Rejected;
					break;
				case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
					rtn = (int) ApprovalTimeCardViewModel.StatusOrder.Approved;
					break;
		    }

		    return rtn;
	    }

	    /// <summary>
	    /// Label for the status header; any status not listed here yields an empty string.
	    /// </summary>
	    private string GetStatusDescription(byte status)
	    {
		    var rtn = string.Empty;

		    switch (status)
		    {
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Unreviewed:
					rtn = "Unreviewed";
					break;
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
					rtn = "Marked Rejected";
					break;
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
					rtn = "Marked Approved";
					break;
		    }

		    return rtn;
	    }

	    /// <summary>
	    /// Carries the index of the tapped child and the list of votes in its group.
	    /// </summary>
	    public class TimeCardApprovalEventArgs : EventArgs
	    {
		    public int Position { get; set; }
		    public List<ApprovalGroupApprovalVote> Approvals { get; set; }

		    public TimeCardApprovalEventArgs(int position, List<ApprovalGroupApprovalVote> approvals)
		    {
			    Position = position;
			    Approvals = approvals;
		    }
	    }
    }
}
