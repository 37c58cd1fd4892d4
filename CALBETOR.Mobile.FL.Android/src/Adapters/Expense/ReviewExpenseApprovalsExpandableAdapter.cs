/*
 * Feeds an ExpandableListView of expense approvals from the view model's SortedApprovalList, where
 * each group row summarises a set of votes and each child row shows one vote. The group row shows
 * a date range, an amount total, a status header and an all-selected checkbox. Checkbox changes
 * and child clicks go through the two OnCheckedChanged overloads. These write IsSelected on the
 * vote objects and then call NotifyDataSetChanged, which re-sorts the view model before the list
 * redraws, so row positions can move after any selection change. Row views are recycled through
 * holders kept in each view's Tag.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Expense;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using System;
using System.Linq;
using System.Text;

namespace CALBETOR.Mobile.FL.Android.Adapters.Expense
{
    class ReviewExpenseApprovalsExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        public SortBy SortBy { get; set; } = SortBy.Date;

        private ReviewExpenseApprovalsViewModel _viewModel;
        private Context _context;
        public ReviewExpenseApprovalsExpandableAdapter(ReviewExpenseApprovalsViewModel viewModel, Context context)
        {
            _viewModel = viewModel;
            _context = context;
        }

        public override int GroupCount => _viewModel.GetGroupCount;

        /// <summary>
        /// Ids come from positions: the group id is the position, and the child id is combined from
        /// both positions. Re-sorting on every refresh can give a row a different id, so the ids
        /// are not declared stable.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// The sort must come before the base call, because the views rebuilt by the base
        /// notification read SortedApprovalList by position.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            _viewModel.PerformSort();
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // GetChild must return a Java.Lang.Object, so the model is wrapped rather than
            // returned directly.
            return new JavaObjectWrapper<ApprovalVoteExpenseModel>()
            {
                Obj = _viewModel.SortedApprovalList[groupPosition].Approvals[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _viewModel.GetChildCount(groupPosition);
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ExpenseApprovalListChildViewHolder holder = null;

            var approval = _viewModel.SortedApprovalList[groupPosition].Approvals[childPosition];

            // A new view is inflated only when there is no recycled one. The holder is then stored
            // in Tag so later calls can reuse it instead of looking up its child views again.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_approvals_expense_child_item, parent, false);

                // The method group OnCheckedChanged is bound to whichever overload matches the
                // holder's callback type.
                holder = new ExpenseApprovalListChildViewHolder(convertView, OnCheckedChanged);

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ExpenseApprovalListChildViewHolder;
            }

            // A recycled holder may still carry another row's positions, so they are refreshed
            // before any callback can fire.
            holder.UpdatePosition(groupPosition, childPosition);
            holder.UpdatePosition(groupPosition, childPosition);

            // Votes without a TimecardTime show no date text.
            holder.ChildCheckbox.Text = approval.ApprovalVote.TimecardTime.HasValue ? approval.ApprovalVote.TimecardTime.Value.ToString("MM/dd/yyyy - ddd") : "";
            // Formatted as currency with two decimals in the current culture.
            holder.HoursTextView.Text = approval.ApprovalVote.Amount.ToString("C2") ?? "";
            holder.SubmittedByTextView.Text = approval.ApprovalVote.CreatedBy;
            holder.SubmittedByLabelTextView.Text = _context.Resources.GetString(Resource.String.SubmittedByTitleTextView);

            holder.DetailOneTextView.Text = _viewModel.GetDetailOneText(groupPosition, childPosition);
            holder.DetailTwoTextView.Text = _viewModel.GetDetailTwoText(groupPosition, childPosition);
            holder.DetailOneLabelTextView.Text = _viewModel.GetDetailOneLabelText(groupPosition, childPosition);
            holder.DetailTwoLabelTextView.Text = _viewModel.GetDetailTwoLabelText(groupPosition, childPosition);

            // Invisible rather than Gone keeps the icon's space, so rows with and without
            // attachments stay aligned.
            holder.AttachmentImage.Visibility = approval.ImageCount == 0 ? ViewStates.Invisible : ViewStates.Visible;
            holder.DeleteButton.Visibility = ViewStates.Gone;

            // The checkbox is set from the model between UpdateCheckedChange(false) and
            // UpdateCheckedChange(true). The holder's callback leads to OnCheckedChanged, which
            // calls NotifyDataSetChanged, so a binding reported as a change would start another
            // refresh.
            holder.UpdateCheckedChange(false);
            holder.ChildCheckbox.Checked = approval.ApprovalVote.IsSelected;
            holder.UpdateCheckedChange(true);

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>()
            {
                Obj = _viewModel.SortedApprovalList[groupPosition].Description
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ReviewTimeCardApprovalListGroupViewHolder holder = null;

            var group = _viewModel.SortedApprovalList[groupPosition];
            // The previous group is needed to decide whether this group begins a new run of
            // statuses in the sorted order.
            var previousGroup = groupPosition > 0 ? _viewModel.SortedApprovalList[groupPosition - 1] : null;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_review_timecard_approvals_group_item, parent, false);

                holder = new ReviewTimeCardApprovalListGroupViewHolder(convertView, OnCheckedChanged);

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ReviewTimeCardApprovalListGroupViewHolder;
            }

            holder.UpdatePosition(groupPosition);

            // Min and Max over nullable dates skip nulls. They return null only when every vote
            // lacks a time or the group is empty, and in that case the detail text is not written.
            var min = group.Approvals.Select(x => x.ApprovalVote.TimecardTime).Min();
            var max = group.Approvals.Select(x => x.ApprovalVote.TimecardTime).Max();

            if(min.HasValue && max.HasValue)
            {
                // A single date is shown when all dated votes share the same value; otherwise the
                // earliest and latest dates are joined as a range.
                if (min.Value != max.Value)
                {
                    holder.DetailTextView.Text = min.Value.ToShortDateString() + " - " + max.Value.ToShortDateString();
                }
                else
                {
                    holder.DetailTextView.Text = min.Value.ToString("MM/dd/yyyy - ddd") ?? "";
                }
            }

            holder.TitleTextView.Text = group.Description;
            // Totals the Amount of every vote in the group, with the same currency format as the
            // child rows.
            holder.HoursTextView.Text = group.Approvals.Sum(x => x.ApprovalVote.Amount).ToString("C2") + " ";

            // The status label shows only at the start of each run. For example, statuses A, A, R
            // give a label on group 0, none on group 1 and a label on group 2.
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
            // The group counts as checked when no vote is unselected, so an empty group shows
            // checked because Any is false on an empty list.
            holder.GroupCheckBox.Checked = !group.Approvals.Any(x => x.ApprovalVote.IsSelected == false);
            holder.UpdateCheckedChange(true);

            // The parent is cast to ExpandableListView to read the expansion state that picks the
            // toggle icon.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.expanded_drawable);
            }
            else
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.collapsed_drawable);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Clicking a child row flips its selection in the same way as tapping its checkbox.
        /// Returning true marks the click as handled.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var item = _viewModel.SortedApprovalList[groupPosition].Approvals[childPosition];
            OnCheckedChanged(groupPosition, childPosition, !item.ApprovalVote.IsSelected);
            return true;
        }

        /// <summary>
        /// The positions refer to the order before the sort that NotifyDataSetChanged runs after
        /// the vote is updated.
        /// </summary>
        private void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
        {
            var item = _viewModel.SortedApprovalList[groupPosition].Approvals[childPosition];
            item.ApprovalVote.IsSelected = isChecked;

            NotifyDataSetChanged();
        }

        /// <summary>
        /// The group-level overload applies one checked state to every vote in the group, then
        /// refreshes.
        /// </summary>
        private void OnCheckedChanged(int position, bool isChecked)
        {
            _viewModel.SortedApprovalList[position].Approvals.ForEach(x => x.ApprovalVote.IsSelected = isChecked);
            NotifyDataSetChanged();
        }

        private int GetStatusOrder(byte status)
        {
            var order = 0;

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
        /// PendingApproval and PendingRejected get a text. Any other status gives an empty string,
        /// yet GetGroupView still shows the label as visible when that status starts a run.
        /// </summary>
        private string GetStatusDescription(byte status)
        {
            var description = string.Empty;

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
    }
}
