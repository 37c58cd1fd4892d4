using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Android.OS;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Utils;

namespace CALBETOR.Mobile.FL.Android.Adapters.TimeCard
{
    /// <summary>
    /// A Timecard Expandable List Adapter.
    /// </summary>
    class ViewTimeCardRejectionsExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        /// <summary>
        /// SortBy.Job.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Job;

        private List<Timecard> _rejections;
        private List<IGrouping<string, Timecard>> _sortedRejections;
        /// <summary>
        /// Occurs when an item of this adapter is clicked.
        /// </summary>
        public event EventHandler<TimeCardRejectionEventArgs> OnItemClicked;

        /// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="rejections">The list of Timecards to display.</param>
        public ViewTimeCardRejectionsExpandableAdapter(List<Timecard> rejections)
        {
            // Starts empty so GroupCount is zero until the first NotifyDataSetChanged builds the
            // groups. Before that call the list shows nothing, even when rejections is not empty.
            _sortedRejections = new List<IGrouping<string, Timecard>>();
            _rejections = rejections;
        }

        /// <summary>
        /// Performs the sort.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Job:
                    // Within each group, entries keep the ascending TimecardTime order set here,
                    // because GroupBy preserves source order. Value throws if any entry has a null
                    // TimecardTime. Groups are keyed by job description.
                    _sortedRejections = _rejections
                    .OrderBy(x => x.TimecardTime.Value)
                    .GroupBy(x => x.job_full_description)
                    .Select(x => x)
                    .OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Employee:
                    // Groups are keyed by employee description and ordered by DescriptionIdComparer;
                    // entries ascend by time.
                    _sortedRejections = _rejections
                  .OrderBy(x => x.TimecardTime.Value)
                  .GroupBy(x => x.employee_full_description)
                  .Select(x => x)
                  .OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
            }
        }
        /// <summary>
        /// The number of groups this adapter has.
        /// </summary>
        public override int GroupCount => _sortedRejections.Count;

        /// <summary>
        /// Returns true when the adapter will always return the same id for a group and child.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// An indicator that the underlying dataset has changed, prompting the client to modify
        /// it's display.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            // The grouping must be rebuilt before the base notify, because the list asks for
            // counts and views as soon as it is notified. A change to SortBy or to the rejections
            // list only shows after this call.
            PerformSort();
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Gets the child at the specified group and child position.
        /// </summary>
        /// <param name="groupPosition">Group position.</param>
        /// <param name="childPosition">Child position.</param>
        /// <returns>The child.</returns>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<Timecard>()
            {
                Obj = _sortedRejections[groupPosition].ToList()[childPosition]
            };
        }

        /// <summary>
        /// Gets the child identifier.
        /// </summary>
        /// <returns>The child identifier.</returns>
        /// <param name="groupPosition">Group position.</param>
        /// <param name="childPosition">Child position.</param>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Child ids come from positions, and every notify regroups the entries, so ids are not
            // stable. This matches HasStableIds returning false.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        /// <summary>
        /// Gets the count of children at the given group.
        /// </summary>
        /// <returns>The children count.</returns>
        /// <param name="groupPosition">Group position.</param>
        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedRejections[groupPosition].ToList().Count;
        }

        /// <summary>
        /// Provides a derived view for displaying the data at the specified position.
        /// </summary>
        /// <returns>The child view.</returns>
        /// <param name="groupPosition">The group position.</param>
        /// <param name="childPosition">The child position.</param>
        /// <param name="isLastChild">Whether or not it is the final child.</param>
        /// <param name="convertView">The view.</param>
        /// <param name="parent">The parent.</param>
        public override View GetChildView(int groupPosition, int childPosition,
            bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewTimeCardRejectionListChildViewHolder holder = null;
            var item = _sortedRejections[groupPosition].ToList()[childPosition];

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.ViewTimeCardRejectionChild, parent, false);

                holder = new ViewTimeCardRejectionListChildViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewTimeCardRejectionListChildViewHolder;
            }
            // The holder reports checkbox changes by position, so it must be given the current
            // position every time a recycled view is bound.
            holder.UpdatePosition(groupPosition, childPosition);
            holder.ChildCheckbox.Text = item.TimecardTime.HasValue ? item.TimecardTime.Value.ToString("MM/dd/yyyy - ddd") : "";
            // Hours are shown only when Amount is exactly zero. For example, Amount 0 and Hours
            // 7.5 give "7.50 hrs", while Amount 12.5 gives a currency string in the current
            // culture.
            holder.HoursTextView.Text = (item.Amount == 0 ? item.Hours.ToString("F2") + " hrs" : item.Amount.ToString("C2")) ?? "";
            holder.RejectedByTextView.Text = item.RejectedByUser;
            holder.EmployeeTextView.Text = item.employee_full_description;
            holder.JobTextView.Text = item.job_full_description;
            holder.CostCodeTextView.Text = item.cost_code_full_description;
            holder.EarnCodeTextView.Text = item.earn_code_full_description;
            holder.PhaseTextView.Text = item.phase_full_description;
            holder.PhaseLinearLayout.Visibility = string.IsNullOrWhiteSpace(item.phase_full_description) ? ViewStates.Gone : ViewStates.Visible;
            // Listening is switched off while the stored state is applied. Otherwise setting
            // Checked on a recycled view would call OnCheckedChanged, change another entry's
            // IsSelected and notify again.
            holder.UpdateCheckedChange(false);
            holder.ChildCheckbox.Checked = item.IsSelected;
            holder.UpdateCheckedChange(true);


            return convertView;
        }

        /// <summary>
        /// Gets the group object associated with the given groupPosition.
        /// </summary>
        /// <returns>The group.</returns>
        /// <param name="groupPosition">The associated position of the group.</param>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>()
            {
                Obj = _sortedRejections[groupPosition].Key
            };
        }

        /// <summary>
        /// Gets the identifier for the group at the given groupPosition.
        /// </summary>
        /// <returns>The group's identifier.</returns>
        /// <param name="groupPosition">The associated position of the group.</param>
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Provides a derived view for displaying the group at the specified position.
        /// </summary>
        /// <returns>The group view.</returns>
        /// <param name="groupPosition">The group position.</param>
        /// <param name="isExpanded">If set to <c>true</c> is expanded.</param>
        /// <param name="convertView">The view.</param>
        /// <param name="parent">The parent.</param>
        public override View GetGroupView(int groupPosition, bool isExpanded,
            View convertView, ViewGroup parent)
        {
            ViewTimeCardRejectionListGroupViewHolder holder = null;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.ViewTimeCardRejectionGroup, parent, false);

                holder = new ViewTimeCardRejectionListGroupViewHolder(convertView, OnCheckedChanged);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewTimeCardRejectionListGroupViewHolder;
            }

            holder.UpdatePosition(groupPosition);
            // Min and Max over nullable dates skip nulls, and both are null only when every entry
            // lacks a date. In that case DetailTextView keeps whatever text the recycled view had
            // before.
            var firstDate = _sortedRejections[groupPosition].ToList().Select(x => x.TimecardTime).Min();
            var endDate = _sortedRejections[groupPosition].ToList().Select(x => x.TimecardTime).Max();
            if (firstDate.HasValue && endDate.HasValue)
            {
                // Two dates that fall on the same day but at different times still count as a
                // range here.
                if (firstDate.Value != endDate.Value)
                {
                    holder.DetailTextView.Text = firstDate.Value.ToShortDateString() + " - " + endDate.Value.ToShortDateString();
                }
                else
                {
                    holder.DetailTextView.Text = firstDate.Value.ToString("MM/dd/yyyy - ddd") ?? "";
                }
            }

            holder.TitleTextView.Text = _sortedRejections[groupPosition].Key;
            // The group total always adds Hours, even for entries that show a currency Amount. For
            // example, 8 and 4.25 hours give "12.25 hrs".
            holder.HoursTextView.Text = _sortedRejections[groupPosition].ToList().Sum(x => x.Hours).ToString("F2") + " hrs";
            holder.UpdateCheckedChange(false);
            // The group box is ticked only when no entry is unticked.
            holder.GroupCheckBox.Checked = !_sortedRejections[groupPosition].ToList().Any(x => x.IsSelected == false);
            holder.UpdateCheckedChange(true);

            // This assumes the parent is an ExpandableListView. The cast throws if the adapter is
            // bound to any other view group.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.ic_expand_less_outlined_darkgrey_24dp);
            }
            else
            {
                holder.ToggleImageView.SetImageResource(Resource.Drawable.ic_expand_more_outlined_darkgrey_24dp);
            }
            return convertView;
        }

        /// <summary>
        /// Called when a child view is selected.
        /// </summary>
        /// <param name="groupPosition">The group position.</param>
        /// <param name="childPosition">The child position.</param>
        /// <param name="isChecked">The indicator of checked.</param>
        private void OnCheckedChanged(int groupPosition, int childPosition, bool isChecked)
        {
            // Positions refer to the grouping built at the last notify. Setting IsSelected changes
            // the shared Timecard object, so the change is also seen through the rejections list.
            var item = _sortedRejections[groupPosition].ToList()[childPosition];
            item.IsSelected = isChecked;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Called when a group view is selected.
        /// </summary>
        /// <param name="groupPosition">The group position.</param>
        /// <param name="isChecked">The indicator of checked.</param>
        private void OnCheckedChanged(int groupPosition, bool isChecked)
        {
            // Ticking or unticking a group sets every entry in that group to the same value, then
            // one notify redraws the group box and all its children.
            _sortedRejections[groupPosition].ToList().ForEach
                (x =>
                {
                    x.IsSelected = isChecked;
                });
           NotifyDataSetChanged();
        }

        /// <summary>
        /// Indicates whether the child at the given groupPosition and childPosition is selectable.
        /// </summary>
        /// <returns><c>true</c>, if child selectable was ised, <c>false</c> otherwise.</returns>
        /// <param name="groupPosition">Group position.</param>
        /// <param name="childPosition">Child position.</param>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Raises the child click event.
        /// </summary>
        /// <returns><c>true</c>, if child click was onned, <c>false</c> otherwise.</returns>
        /// <param name="parent">Parent.</param>
        /// <param name="clickedView">Clicked view.</param>
        /// <param name="groupPosition">Group position.</param>
        /// <param name="childPosition">Child position.</param>
        /// <param name="id">Identifier.</param>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            // The handler receives a fresh copy of the group's entries, in time order, together
            // with the tapped index. Returning true marks the click as handled by this adapter.
            List<Timecard> children = _sortedRejections[groupPosition].ToList();
            OnItemClicked?.Invoke(this, new TimeCardRejectionEventArgs(childPosition, children));
            return true;
        }

        /// <summary>
        /// Time card rejection event arguments.
        /// </summary>
        public class TimeCardRejectionEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the position.
            /// </summary>
            /// <value>The position.</value>
            public int Position { get; set; }

            /// <summary>
            /// Gets or sets the rejections.
            /// </summary>
            /// <value>The rejections.</value>
            public List<Timecard> Rejections { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="T:CALBETOR.Mobile.FL.Android.Adapters.TimeCard.ViewTimeCardRejectionsExpandableAdapter.TimeCardRejectionEventArgs"/> class.
            /// </summary>
            /// <param name="position">Position.</param>
            /// <param name="rejections">Rejections.</param>
            public TimeCardRejectionEventArgs(int position, List<Timecard> rejections)
            {
                Position = position;
                Rejections = rejections;
            }
        }
    }
}
