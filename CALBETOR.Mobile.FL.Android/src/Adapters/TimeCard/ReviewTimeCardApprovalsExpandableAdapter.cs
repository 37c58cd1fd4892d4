/*
 * Shows time card approval votes in an expandable list whose groups are keyed by the user's status
 * and either the job or the employee description, depending on SortBy. Groups live in
 * _sortedApprovals, which is rebuilt only by NotifyDataSetChanged, so the list stays empty until
 * the first notify. A group or row checkbox, or a row click, changes IsSelected on the shared vote
 * objects and then notifies. The notify regroups and redraws the list, so every checkbox reflects
 * the stored selection.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    public class ReviewTimeCardApprovalsExpandableAdapter
        : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        List<ApprovalGroupApprovalVote> _approvals;
        /// <summary>
        /// Groups derived from _approvals. Each one is a status, a description and the votes behind
        /// them.
        /// </summary>
        List<ApprovalTimeCardViewModel> _sortedApprovals;

        /// <summary>
        /// A change here shows only after the next NotifyDataSetChanged.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Job;

        public ReviewTimeCardApprovalsExpandableAdapter(List<ApprovalGroupApprovalVote> approvals)
        {
            _sortedApprovals = new List<ApprovalTimeCardViewModel>();
            _approvals = approvals;
        }

        #region Sorting

        /// <summary>
        /// Votes are sorted by TimecardTime before grouping, with null dates first as MinValue, and
        /// GroupBy keeps that order inside each group's Approvals. Groups are then ranked by
        /// GetStatusOrder and by Description with DescriptionIdComparer. Example: groups
        /// PendingRejected "A" and PendingApproval "B" come out B, A, because ranks are 1 and 2. A
        /// SortBy not listed leaves the old groups in place.
        /// </summary>
        void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Job:
                    _sortedApprovals = _approvals
                        .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
                        .GroupBy(x => new { x.CurrentUserStatus, x.job_full_description })
                        .Select(x => new ApprovalTimeCardViewModel()
                        {
                            CurrentUserStatus = x.Key.CurrentUserStatus,
                            Description = x.Key.job_full_description,
                            Approvals = x.ToList()
                        }).OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
                        .ThenBy(x => x.Description, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Employee:
                    _sortedApprovals = _approvals
                        .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
                        .GroupBy(x => new { x.CurrentUserStatus, x.employee_full_description })
                        .Select(x => new ApprovalTimeCardViewModel()
                        {
                            CurrentUserStatus = x.Key.CurrentUserStatus,
                            Description = x.Key.employee_full_description,
                            Approvals = x.ToList()
                        }).OrderBy(x => GetStatusOrder(x.CurrentUserStatus))
                        .ThenBy(x => x.Description, new DescriptionIdComparer()).ToList();
                    break;
            }
        }

        #endregion

        #region Properties

        public override int GroupCount
        {
            get
            {
                return _sortedApprovals.Count;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Data Manipulation

        /// <summary>
        /// Regrouping before the base notify means the list redraws from groups that match the
        /// current votes and SortBy.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            base.NotifyDataSetChanged();
        }

        #endregion

        #region Child Methods

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<ApprovalGroupApprovalVote>()
            {
                Obj = _sortedApprovals[groupPosition].Approvals[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Child ids are built from positions and HasStableIds is false, so ids change whenever
            // the grouping moves rows.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedApprovals[groupPosition].Approvals.Count;
        }

        /// <summary>
        /// Reuses convertView and its stored holder when the list supplies one, and inflates a new
        /// row only when it is null.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ReviewTimeCardApprovalListChildViewHolder holder = null;
            ApprovalGroupApprovalVote approval = _sortedApprovals[groupPosition].Approvals[childPosition];

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ReviewTimeCardApprovalListChildRow, parent, false);
                holder = new ReviewTimeCardApprovalListChildViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ReviewTimeCardApprovalListChildViewHolder;
            }

            // The holder keeps these positions so its checkbox callback can report which vote it
            // belongs to.
            holder.UpdatePosition(groupPosition, childPosition);

            holder.ChildCheckbox.Text = approval.TimecardTime.HasValue ? approval.TimecardTime.Value.ToString("MM/dd/yyyy - ddd") : "";
            // A nonzero Amount is shown as currency. Otherwise Hours is shown, so 7.5 hours reads
            // "7.50 hrs".
            holder.HoursTextView.Text = (approval.Amount != decimal.Zero) ? approval.Amount.ToString("C2") ?? "" : approval.Hours.ToString("F2") + " hrs";
            holder.SubmittedByTextView.Text = approval.CreatedBy;
            holder.EmployeeTextView.Text = approval.employee_full_description;
            holder.JobTextView.Text = approval.job_full_description;
            holder.CostCodeTextView.Text = approval.cost_code_full_description;
            holder.EarnCodeTextView.Text = approval.earn_code_full_description;
            holder.PhaseTextView.Text = approval.phase_full_description;
            holder.PhaseLinearLayout.Visibility = string.IsNullOrWhiteSpace(approval.phase_full_description) ? ViewStates.Gone : ViewStates.Visible;
            holder.ApprovalCountTextView.Text = string.Format("{0}/{1}", approval.TotalApprovals, approval.TotalRequiredApprovers);

            // Checked is set from the stored IsSelected between these two calls, so a recycled row
            // shows this vote's selection.
            holder.UpdateCheckedChange(false);
            holder.ChildCheckbox.Checked = approval.IsSelected;
            holder.UpdateCheckedChange(true);

            return convertView;
        }

        #endregion

        #region Group Methods

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>()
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
            ReviewTimeCardApprovalListGroupViewHolder holder = null;

            ApprovalTimeCardViewModel group = _sortedApprovals[groupPosition];
            // Compared below so the status heading appears only on the first group of each run of
            // equal status.
            ApprovalTimeCardViewModel previousGroup = groupPosition > 0 ? _sortedApprovals[groupPosition - 1] : null;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ReviewTimeCardApprovalListGroupRow, parent, false);
                holder = new ReviewTimeCardApprovalListGroupViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ReviewTimeCardApprovalListGroupViewHolder;
            }
            holder.UpdatePosition(groupPosition);

            // Min and Max skip null dates. Example: dates from the 3rd to the 5th show as a
            // short-date range, while a single day shows as one date with its weekday.
            DateTime? start = group.Approvals.Select(x => x.TimecardTime).Min(),
                end = group.Approvals.Select(x => x.TimecardTime).Max();
            if (start != null && end != null)
                if (start != end)
                    holder.DetailTextView.Text = start.Value.ToShortDateString() + " - " + end.Value.ToShortDateString();
                else
                    holder.DetailTextView.Text = start.Value.ToString("MM/dd/yyyy - ddd") ?? "";
            holder.TitleTextView.Text = group.Description;
            // Adds Hours for every vote, including those whose row shows an Amount.
            holder.HoursTextView.Text = group.Approvals.Sum(x => x.Hours).ToString("F2") + " hrs";

            // Example: statuses PendingApproval, PendingApproval, PendingRejected show a heading
            // on groups 0 and 2 only.
            if (previousGroup == null || previousGroup.CurrentUserStatus != group.CurrentUserStatus)
            {
                holder.StatusTextView.Text = GetStatusDescription(group.CurrentUserStatus);
                holder.StatusTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.StatusTextView.Text = string.Empty;
                holder.StatusTextView.Visibility = ViewStates.Gone;
            }

            holder.UpdateCheckedChange(false);
            // Checked only when no vote in the group is unselected. Groups from GroupBy always
            // hold at least one vote.
            holder.GroupCheckBox.Checked = !group.Approvals.Any(x => !x.IsSelected);
            holder.UpdateCheckedChange(true);

            // The expand icon is chosen from the parent list's state, so parent must be an
            // ExpandableListView.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.ic_drawer_toggle_expanded);
            }
            else
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.ic_drawer_toggle);
            }

            return convertView;
        }

        #endregion

        #region Events

        /// <summary>
        /// Selecting a single vote. IsSelected is not part of any grouping key, so the notify that
        /// follows regroups without moving the rows.
        /// </summary>
        void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
        {
            ApprovalGroupApprovalVote approval = _sortedApprovals[groupPosition].Approvals[childPosition];
            approval.IsSelected = isChecked;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Group checkbox handler: applies the state to every vote in the group, and the notify
        /// then redraws both the group box and its rows.
        /// </summary>
        void OnCheckedChanged(int position, bool isChecked)
        {
            _sortedApprovals[position].Approvals.ForEach(x => x.IsSelected = isChecked);
            NotifyDataSetChanged();
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// A row click toggles the vote's selection, and returning true marks the click as handled.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            ApprovalGroupApprovalVote approval = _sortedApprovals[groupPosition].Approvals[childPosition];
            OnCheckedChanged(groupPosition, childPosition, !approval.IsSelected);
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Ranks for ordering groups. Statuses other than these three get 0 and sort ahead of all
        /// ranked groups.
        /// </summary>
        int GetStatusOrder(byte status)
        {
            int order = 0;

            switch (status)
            {
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
                    order = 1;
                    break;
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
                    order = 2;
                    break;
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.Approved:
                    order = 3;
                    break;
            }

            return order;
        }

        /// <summary>
        /// Only the two pending statuses get a label. Other statuses return an empty string, and
        /// GetGroupView still shows their heading, only with no text.
        /// </summary>
        string GetStatusDescription(byte status)
        {
            string description = string.Empty;

            switch (status)
            {
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingApproval:
                    description = "Marked Approved";
                    break;
                case (byte)CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord.PendingRejected:
                    description = "Marked Rejected";
                    break;
            }

            return description;
        }

        #endregion
    }
}
