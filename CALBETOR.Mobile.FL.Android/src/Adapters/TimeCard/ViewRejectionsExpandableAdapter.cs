using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Expense;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    /// <summary>
    /// Adapter for <see cref="ViewTimeCardRejectionListGroupViewHolder"/> and <see cref="ExpenseApprovalListChildViewHolder"/>.
    /// </summary>
    /// <seealso cref="BaseExpandableListAdapter" />
    /// <seealso cref="ExpandableListView.IOnChildClickListener" />
    internal class ViewRejectionsExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        #region Private Properties

        /// <summary>
        /// The context
        /// </summary>
        private readonly Context _context;

        /// <summary>
        /// The rejected expense list
        /// </summary>
        private List<Timecard> _rejectedExpenseList;

        /// <summary>
        /// The sorted rejections
        /// </summary>
        private List<IGrouping<string, Timecard>> _sortedRejections;

        /// <summary>
        /// The expense category list
        /// </summary>
        private List<ExpenseCategory> _expenseCategoryList;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the sort by.
        /// </summary>
        /// <value>
        /// The sort by.
        /// </value>
        public SortBy SortBy { get; set; } = SortBy.Employee;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [on item clicked].
        /// </summary>
        public event EventHandler<RejectionEventArgs<Timecard>> OnItemClicked;

        /// <summary>
        /// The on data set changed
        /// </summary>
        public event EventHandler OnDataSetChanged;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewRejectionsExpandableAdapter"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="rejectedExpenseList">The rejected expense list.</param>
        /// <param name="expenseCategoryList">The expense category list.</param>
        public ViewRejectionsExpandableAdapter(Context context, List<Timecard> rejectedExpenseList, List<ExpenseCategory> expenseCategoryList)
        {
            _context = context;
            _rejectedExpenseList = rejectedExpenseList;
            _expenseCategoryList = expenseCategoryList;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the group count. This will return a 0 if there are no groups to display or if the <see cref="_sortedRejections"/> is not initialized.
        /// </summary>
        /// <value>
        /// The group count.
        /// </value>
        public override int GroupCount => _sortedRejections?.Count() ?? 0;

        /// <summary>
        /// Gets a value indicating whether the child and group Ids are stable across changes to the underlying data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has stable ids; otherwise, <c>false</c>.
        /// </value>
        public override bool HasStableIds => false;

        /// <summary>
        /// Notifies that data has been changed.
        /// </summary>
        /// <inherited/>
        public override void NotifyDataSetChanged()
        {
            // Regroups from the flat list on every refresh, so a new SortBy value or a changed
            // selection is always reflected before the list redraws; group and child positions are
            // only valid against the grouping built here.
            PerformSort();
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Method to perform the sort on the <see cref="_sortedRejections"/>.
        /// </summary>
        public void PerformSort()
        {
            // Each branch first orders by TimecardTime, with a missing time treated as
            // DateTime.MinValue so undated cards come first, and GroupBy keeps that order inside
            // each group. Groups are then ordered by key using DescriptionIdComparer. An unmatched
            // SortBy value leaves the previous grouping in place.
            switch (SortBy)
            {
                // Date mode groups by job description, not by a date value.
                case SortBy.Date:
                    _sortedRejections = _rejectedExpenseList
                                        .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
                                        .GroupBy(x => x.job_full_description)
                                        .Select(x => x)
                                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                                        .ToList();
                    break;
                case SortBy.Employee:
                    _sortedRejections = _rejectedExpenseList
                                        .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
                                        .GroupBy(x => x.employee_full_description)
                                        .Select(x => x)
                                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                                        .ToList();
                    break;
                case SortBy.ExpenseCategory:
                    // A card whose category is not found, or a null category list, yields a null
                    // key, so all such cards share one group with a null title.
                    _sortedRejections = _rejectedExpenseList
                                        .OrderBy(x => x.TimecardTime ?? DateTime.MinValue)
                                        .GroupBy(x => _expenseCategoryList?.Find(e => e.ExpenseCategoryID == x.ExpenseCategoryID)?.Name)
                                        .Select(x => x)
                                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                                        .ToList();
                    break;
            }
        }

        /// <summary>
        /// Gets the child which is within the specified groupPosition.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <returns></returns>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Groups are re-materialised on each call; positions index the grouping from the last
            // PerformSort, so calling this before any sort throws.
            return new JavaObjectWrapper<Timecard>() { Obj = _sortedRejections[groupPosition].ToList()[childPosition] };
        }

        /// <summary>
        /// Gets the stable ID for the child which is located at the specified group position and child position.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <returns></returns>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Ids are derived from positions only, which matches HasStableIds being false.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        /// <summary>
        /// Returns the number of children within the specified group.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <returns></returns>
        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedRejections[groupPosition].ToList().Count;
        }

        /// <summary>
        /// Gets the view for the child at the specified group and child position.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <param name="isLastChild"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ExpenseApprovalListChildViewHolder viewHolder = null;
            // The same card may appear here or in a click handler by position, so both must read
            // the same _sortedRejections snapshot.
            var expRejection = _sortedRejections[groupPosition].ToList()[childPosition];

            // Recycled rows keep their view holder in Tag; a new one is created only when the row
            // is first inflated.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.expense_approval_layout_child, parent, false);
                viewHolder = new ExpenseApprovalListChildViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ExpenseApprovalListChildViewHolder;
            }

            // The holder reports back the stored positions on checkbox change, so they must be
            // refreshed each time a recycled row is rebound.
            viewHolder.UpdatePosition(groupPosition, childPosition);

            // The two detail lines show whichever fields are not already the group key for the
            // current SortBy.
            switch (SortBy)
            {
                case SortBy.Date:
                    viewHolder.DetailOneTextView.Text = expRejection.employee_full_description;
                    viewHolder.DetailTwoTextView.Text = _expenseCategoryList?.Find(e => e.ExpenseCategoryID == expRejection.ExpenseCategoryID)?.Name;
                    viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.employee_); 
                    viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.expense_type_);
                    break;
                case SortBy.Employee:
                    viewHolder.DetailOneTextView.Text = expRejection.job_full_description;
                    viewHolder.DetailTwoTextView.Text = _expenseCategoryList?.Find(e => e.ExpenseCategoryID == expRejection.ExpenseCategoryID)?.Name;
                    viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.job);
                    viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.expense_type_);
                    break;
                case SortBy.ExpenseCategory:
                    viewHolder.DetailOneTextView.Text = expRejection.employee_full_description;
                    viewHolder.DetailTwoTextView.Text = expRejection.job_full_description;
                    viewHolder.DetailOneLabelTextView.Text = _context.Resources.GetString(Resource.String.employee_);
                    viewHolder.DetailTwoLabelTextView.Text = _context.Resources.GetString(Resource.String.job);
                    break;
            }
            // The checkbox label carries the card date, shown empty when the card has no time.
            viewHolder.ChildCheckbox.Text = expRejection.TimecardTime.HasValue ? expRejection.TimecardTime.Value.ToString("MM/dd/yyyy - ddd") : "";
            viewHolder.HoursTextView.Text = expRejection.Amount.ToString("C2");
            viewHolder.SubmittedByLabelTextView.Text = _context.Resources.GetString(Resource.String.submitted_by_);
            viewHolder.SubmittedByTextView.Text = expRejection.RejectedByUser;
            // Invisible rather than Gone keeps the row layout aligned whether or not an image is
            // attached.
            viewHolder.AttachmentImage.Visibility = expRejection.TimecardImageCount == 0 ? ViewStates.Invisible : ViewStates.Visible;
            viewHolder.DeleteButton.Visibility = ViewStates.Gone;
            // The listener is switched off while the stored selection is applied, so binding a
            // recycled row does not fire OnCheckedChanged and overwrite another card's IsSelected
            // or trigger a refresh loop.
            viewHolder.UpdateCheckedChange(false);
            viewHolder.ChildCheckbox.Checked = expRejection.IsSelected;
            viewHolder.UpdateCheckedChange(true);
            return convertView;
        }

        /// <summary>
        /// Gets the group which is located at the specified groupPosition.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <returns></returns>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>() { Obj = _sortedRejections[groupPosition].Key };
        }

        /// <summary>
        /// Gets the stable ID for the group at the specifed groupPosition.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <returns></returns>
        public override long GetGroupId(int groupPosition)
        {
            // Position-based, not stable across regrouping.
            return groupPosition;
        }

        /// <summary>
        /// Gets the view that needs to be shown in the Group Header Section of an <see cref="ExpandableListView"/>.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="isExpanded"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var rejectionGroup = _sortedRejections[groupPosition];
            ViewTimeCardRejectionListGroupViewHolder viewHolderGroup = null;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.expense_approval_layout_group, parent, false);
                viewHolderGroup = new ViewTimeCardRejectionListGroupViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = viewHolderGroup;
            }
            else
            {
                viewHolderGroup = convertView.Tag as ViewTimeCardRejectionListGroupViewHolder;
            }

            viewHolderGroup.UpdatePosition(groupPosition);

            // Min and Max over nullable dates skip nulls and return null only when every card in
            // the group has no time; then the detail text is left unchanged from any recycled row.
            var minDate = rejectionGroup.ToList().Select(x => x.TimecardTime).Min();
            var maxDate = rejectionGroup.ToList().Select(x => x.TimecardTime).Max();

            if (minDate.HasValue && maxDate.HasValue)
            {
                // A span such as 03/01 to 03/05 shows both short dates; a single day shows that
                // date with its weekday.
                if (minDate.Value != maxDate.Value)
                {
                    viewHolderGroup.DetailTextView.Text = $"{minDate.Value.ToShortDateString()} - {maxDate.Value.ToShortDateString()}";
                }
                else
                {
                    viewHolderGroup.DetailTextView.Text = $"{minDate.Value.ToString("MM/dd/yyyy - ddd")}";
                }
            }

            viewHolderGroup.TitleTextView.Text = rejectionGroup.Key;
            // Sums Amount across all cards in the group and formats as currency.
            viewHolderGroup.HoursTextView.Text = $"{rejectionGroup.Sum(x => x.Amount).ToString("C2")} ";
            viewHolderGroup.UpdateCheckedChange(false);
            // The group box is checked only when every child is selected; an empty group would
            // count as checked.
            viewHolderGroup.GroupCheckBox.Checked = !rejectionGroup.ToList().Any(x => !x.IsSelected);
            viewHolderGroup.UpdateCheckedChange(true);
            // Parent is assumed to be the ExpandableListView; the arrow icon follows its expansion
            // state rather than the isExpanded argument.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
                viewHolderGroup.ToggleImageView.SetImageResource(Resource.Drawable.parent_collapse);
            else
                viewHolderGroup.ToggleImageView.SetImageResource(Resource.Drawable.parent_expand);

            return convertView;
        }

        /// <summary>
        /// The on checked changed children.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <param name="isChecked"></param>
        private void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
        {
            // Positions are resolved against the current grouping before the refresh regroups it.
            var exp = _sortedRejections[groupPosition].ToList()[childPosition];
            exp.IsSelected = isChecked;
            // Refreshing regroups and redraws so the group checkbox reflects the changed child.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The on checked changed parent.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="isChecked"></param>
        private void OnCheckedChanged(int position, bool isChecked)
        {
            // Selects or clears every card in the group together; the grouping yields the same
            // card objects held in the flat list, so the change persists across regrouping.
            _sortedRejections[position].ToList().ForEach(x => x.IsSelected = isChecked);
            NotifyDataSetChanged();

        }

        /// <summary>
        /// Indicates whether the child at the specified group and child positions is selectable. Returns true by default.
        /// </summary>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <returns></returns>
        public override bool IsChildSelectable(int groupPosition, int childPosition) { return true; }

        /// <summary>
        /// Called when a child view has been clicked.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="clickedView"></param>
        /// <param name="groupPosition"></param>
        /// <param name="childPosition"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            // The whole group is passed with the child index so the handler can page through
            // siblings.
            var rejections = _sortedRejections[groupPosition].ToList();

            OnItemClicked?.Invoke(this, new RejectionEventArgs<Timecard>(childPosition, rejections));

            // Returning true marks the click as handled.
            return true;
        }

        #endregion

        #region Event Args

        /// <summary>
        /// Event arguments for both Group and Child Rejections.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <seealso cref="EventArgs" />
        public class RejectionEventArgs<T> : EventArgs
        {
            public int Position { get; set; }
            public List<T> Rejections { get; set; }

            public RejectionEventArgs(int position, List<T> rejections)
            {
                Position = position;
                Rejections = rejections;
            }
        }

        #endregion
    }
}
