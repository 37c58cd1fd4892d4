/*
 * Shows quantity-complete records in an expandable list, grouped either by job description or by
 * formatted date, as chosen by SortBy. The groups are rebuilt only inside NotifyDataSetChanged, so
 * nothing appears until that is first called after construction. Changes to SortBy likewise take
 * effect only at the next call. In editing mode, checkboxes and delete buttons appear on rows.
 * Checking a child, a group or tapping a child toggles IsSelected on the shared records and then
 * refreshes again. Outside editing mode a child tap raises OnItemClicked, and delete taps always
 * raise OnItemDeleted with the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.QuantityComplete;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Object = Java.Lang.Object;
using String = System.String;

namespace CALBETOR.Mobile.FL.Android.Adapters.QuantityComplete
{
    public class ViewQuantityCompleteExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        #region Globals

        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> _quantityComplete;

        /// <summary>
        /// Derived from _quantityComplete by PerformSort; every group and child lookup in this
        /// class indexes into this list, never into the source list.
        /// </summary>
        private List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>> _sortedQuantityComplete;

        private readonly Context _context;

        #endregion Globals

        #region Events

        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> OnItemDeleted;
        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Controls the visibility of checkboxes and delete buttons and whether a child tap toggles
        /// selection or raises OnItemClicked.
        /// </summary>
        public bool IsEditing { get; set; }

        public SortBy SortBy { get; set; } = SortBy.Job;

        public bool IsExpanded { get; set; }

        #endregion Properties

        #region Constructor

        public ViewQuantityCompleteExpandableAdapter(Context context, List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> quantityComplete)
        {
            _sortedQuantityComplete = new List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>>();
            _quantityComplete = quantityComplete;
            _context = context;
        }

        /// <summary>
        /// Rebuilds the groups from _quantityComplete. Every element must have a QuantityDate, or
        /// .Value throws.
        /// </summary>
        private void PerformSort()
        {
            // GroupBy keeps source order inside each group, so the first ordering sets the child
            // order: by date within a job group, or by job description within a date group.
            switch (SortBy)
            {
                case SortBy.Job:

                    _sortedQuantityComplete = _quantityComplete
                        .OrderBy(x => x.QuantityDate.Value)
                        .GroupBy(x => x.job_full_description)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                        .ToList();
                    break;

                case SortBy.Date:

                    _sortedQuantityComplete = _quantityComplete
                        .OrderBy(x => x.job_full_description)
                        .GroupBy(x => x.QuantityDate.Value.ToString("MM/dd/yyyy - ddd"))
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DateTimeCompare())
                        .ToList();

                    break;
            }
        }

        #endregion Constructor

        #region Base Methods

        public override int GroupCount => _sortedQuantityComplete.Count;

        /// <summary>
        /// Ids are plain positions, which shift whenever PerformSort regroups the data, so they
        /// cannot be declared stable.
        /// </summary>
        public override bool HasStableIds => false;

        public override void NotifyDataSetChanged()
        {
            // Regrouping runs before the event and the base call, so subscribers and the redrawn
            // list both see the updated groups.
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        #endregion Base Methods

        #region ExpandableListAdapter Methods

        public override Object GetChild(int groupPosition, int childPosition)
        {
            // IGrouping has no indexer, so the group is copied to a list to reach the child; the
            // record is wrapped because the adapter must return a Java object.
            return new JavaObjectWrapper<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>
            {
                Obj = _sortedQuantityComplete[groupPosition]
                    .ToList()[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Combines the group and child positions into one id for the list view.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedQuantityComplete[groupPosition]
                .ToList()
                .Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // This new holder is replaced by the one stored in Tag when a recycled view is passed
            // in.
            var viewHolder = new ViewQuantityCompleteListChildViewHolder();

            if (convertView == null)
            {
                var layoutInflater = LayoutInflater.From(parent.Context);
                convertView = layoutInflater.Inflate(Resource.Layout.list_item_view_quantity_completes_child, parent, attachToRoot: false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.viewQuantityComplete_group_ChildCheckBox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.viewQuantityComplete_group_DeleteImageButton);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.viewQuantityComplete_Group_TitleTextView);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.viewQuantityComplete_Group_DetailTextView);
                viewHolder.DescriptionTextView = convertView.FindViewById<TextView>(Resource.Id.viewQuantityComplete_Group_DescriptionTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewQuantityCompleteListChildViewHolder;
            }

            
            var itemAtPosition = _sortedQuantityComplete[groupPosition]
                .ToList()[childPosition];

            // The title shows whichever field is not the group key: the date under a job group,
            // the job under a date group.
            switch (SortBy)
            {
                case SortBy.Job:

                    viewHolder.TitleTextView.Text = itemAtPosition?.QuantityDate?.ToString("MM/dd/yyyy - ddd") ?? "";
                    
                    break;

                    case SortBy.Date:

                        viewHolder.TitleTextView.Text = itemAtPosition?.job_full_description ?? "";
                    break;
            }
           
            // With a phase present the detail reads "phase / cost code"; with an empty phase it is
            // just the cost code.
            var phaseString = !string.IsNullOrEmpty(itemAtPosition?.phase_full_description) ? $"{itemAtPosition?.phase_full_description}" + " / " : "";

            viewHolder.DetailTextView.Text = $"{phaseString}{itemAtPosition?.cost_code_full_description}";
            viewHolder.DescriptionTextView.Text = $"{itemAtPosition?.Quantity} {itemAtPosition?.UnitNo}";
            
            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;

            // The old listener is removed before Checked is set, otherwise setting the state of a
            // recycled view would fire the listener of the record it showed before.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = itemAtPosition.IsSelected;


            // The listener captures this record, so a later tap updates the correct item even
            // after the view is reused for another row.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                itemAtPosition.IsSelected = viewHolder.ChildCheckbox.Checked;
                // Refreshing regroups and redraws, which also updates the group checkbox that
                // depends on its children.
                NotifyDataSetChanged();

            }));

            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                OnItemDeleted?.Invoke(this, itemAtPosition);
            }));
            
            return convertView;
        }

        public override Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>
            {
                Obj = _sortedQuantityComplete[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewQuantityCompleteListGroupViewHolder();

            if (convertView == null)
            {
                var layoutInflater = LayoutInflater.From(parent.Context);
                convertView = layoutInflater.Inflate(Resource.Layout.list_item_view_quantity_completes_group, parent, attachToRoot: false);

                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.viewQuantityCompleteList_Group_GroupCheckBox);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.viewQuantityCompleteList_Group_TitleTextView);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.viewQuantityCompleteList_Group_ToggleImage);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewQuantityCompleteListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedQuantityComplete[groupPosition].Key;
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // A group shows checked only when none of its children is unselected; GroupBy never
            // yields an empty group.
            viewHolder.GroupCheckBox.Checked = !_sortedQuantityComplete[groupPosition].ToList().Any(x => x.IsSelected == false);
            // Like the child checkbox, the old listener was detached first, so this listener fires
            // only for user taps and then applies the new state to every child in the group.
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                _sortedQuantityComplete[groupPosition].ToList().ForEach(x => x.IsSelected = viewHolder.GroupCheckBox.Checked);
                NotifyDataSetChanged();
            }));

            // The arrow reflects the expansion state read from the parent list, which must
            // therefore be an ExpandableListView: a down arrow for an expanded group, an up arrow
            // for a collapsed one.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Mipmap.svg_downArrow);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Mipmap.svg_upArrow);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        #endregion ExpandableListAdapter Methods

        #region ExpandableListView Events

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var quantityComplete = _sortedQuantityComplete[groupPosition]
                    .ToList()[childPosition];

            if (IsEditing)
            {
                quantityComplete.IsSelected = !quantityComplete.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, quantityComplete);
            }

            // Returning true marks the click as handled in both modes.
            return true;
        }

        #endregion ExpandableListView Events

    }
}
