/*
 * Shows a list of Rfc items in an Android ExpandableListView, with the groups and their children
 * rebuilt from the source list on every NotifyDataSetChanged call. PerformSort turns _rfc into
 * ordered groups stored in _sortedRFC, and every count, lookup and view binding reads that
 * snapshot by position. Checkbox changes, group checkbox toggles and child clicks in editing mode
 * all set the items' IsSelected flag and then call NotifyDataSetChanged. That call rebuilds the
 * groups and redraws the rows, so group checkboxes follow their children. Delete buttons and
 * clicks outside editing mode are passed out through the OnItemDeleted and OnItemClicked events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.RFC;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.RFC
{
    /// <summary>
    /// Expandable list of requests, grouped by job when SortBy is Job and by date otherwise;
    /// _sortedRFC is empty, so GroupCount is zero, until NotifyDataSetChanged is first called.
    /// </summary>
    public class ViewRFCExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        private readonly Context _context;
        /// <summary>
        /// This holds the caller's list by reference, so items the caller adds or removes only show
        /// up after the next NotifyDataSetChanged.
        /// </summary>
        private List<Rfc> _rfc;
        private List<IGrouping<string, Rfc>> _sortedRFC = new List<IGrouping<string, Rfc>>();
        public bool IsEditing { get; set; }
        public bool IsExpanded { get; set; }

        public SortBy SortBy { get; set; } = SortBy.Job;
        public event EventHandler<Rfc> OnItemDeleted;
        public event EventHandler<Rfc> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        public ViewRFCExpandableAdapter(Context context, List<Rfc> rfc)
        {
            _rfc = rfc;
            _context = context;
        }

        /// <summary>
        /// GroupBy keeps the order of the items it receives, so the first OrderBy sets the child
        /// order inside each group and the last OrderBy sets the group order. In Job mode, a job's
        /// requests are listed by date. In date mode, each date's requests are listed by job
        /// description. Every item needs RFCDate set here, because .Value throws on null.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Job:
                    _sortedRFC = _rfc
                        .OrderBy(x => x.RFCDate.Value)
                        .GroupBy(x => x.job_full_description).Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
                default:
                    // Group keys are the formatted text of month/day/year followed by the
                    // abbreviated weekday, so two requests on the same calendar day share a group
                    // whatever their time. Group order depends on DateTimeCompare applied to that
                    // text.
                    _sortedRFC = _rfc
                        .OrderBy(x => x.job_full_description)
                        .GroupBy(x => x.RFCDate.Value.ToString("MM/dd/yyyy - ddd")).Select(x => x)
                        .OrderBy(x => x.Key, new DateTimeCompare()).ToList();
                    break;
            }
        }


        public override int GroupCount => _sortedRFC.Count;

        public override bool HasStableIds => false;

        /// <summary>
        /// The groups are rebuilt before the event fires and before the base call redraws the list.
        /// This lets subscribers and the redraw see the new grouping.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<Rfc>
            {
                Obj = _sortedRFC[groupPosition].ToList()[childPosition]
            };
        }

        /// <summary>
        /// Child and group ids are worked out from positions. With HasStableIds false, the list
        /// does not rely on them staying the same across a re-sort.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Each group is copied to a new list on every access. Positions are only valid for the
            // _sortedRFC snapshot made by the last sort.
            return _sortedRFC[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView,
            ViewGroup parent)
        {
            var viewHolder = new ViewRFCListChildViewHolder();

            // Recycled rows reuse the holder stored in Tag, so the lookups are only done when a
            // row is first inflated.
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.ViewRFCListChildRow, parent, false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.ChildCheckBox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.DeleteImageButton);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.DetailTextView);
                viewHolder.DescriptionTextView = convertView.FindViewById<TextView>(Resource.Id.DescriptionTextView);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewRFCListChildViewHolder;
            }

            var item = _sortedRFC[groupPosition].ToList()[childPosition];

            // The title shows whichever field is not already the group key: the date under job
            // groups and the job under date groups.
            switch (SortBy)
            {
                case SortBy.Job:
                    viewHolder.TitleTextView.Text = item.RFCDate?.ToString("MM/dd/yyyy - ddd") ?? "";
                    break;
                default:
                    viewHolder.TitleTextView.Text = item.job_full_description ?? "";
                    break;
            }

            // A null income gives an empty prefix. Otherwise the amount is formatted as currency
            // with two decimals for the current culture and followed by " - ". For example, 1250.5
            // becomes "$1,250.50 - " under en-US.
            var estimatedIncome = item.EstimatedIncome?.ToString();
            var estimatedIncomeText = string.IsNullOrEmpty(estimatedIncome)
                ? ""
                : (item.EstimatedIncome?.ToString("C2")) + " - ";

            viewHolder.DetailTextView.Text = $"{estimatedIncomeText}" +
                                             $"Respond By: {item.RespondByDate?.ToString("MM/dd/yyyy - ddd")}";

            viewHolder.DescriptionTextView.Visibility = !string.IsNullOrEmpty(item.Description)
                ? ViewStates.Visible
                : ViewStates.Gone;

            viewHolder.DescriptionTextView.Text = viewHolder.DescriptionTextView.Visibility == ViewStates.Visible
                ? item.Description ?? ""
                : "";

            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;

            // The old listener is removed before Checked is set. Otherwise setting the checkbox on
            // a recycled row would run the callback bound to the item that row showed before.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = item.IsSelected;
            // Calling NotifyDataSetChanged here re-sorts and redraws, so the group checkbox above
            // picks up the change.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                item.IsSelected = viewHolder.ChildCheckbox.Checked;
                NotifyDataSetChanged();
            }));

            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() => { OnItemDeleted?.Invoke(this, item); }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>
            {
                Obj = _sortedRFC[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewRFCListGroupViewHolder();
            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.ViewRFCListGroupRow, parent, false);

                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.GroupCheckBox);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.ToggleImageView);


                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewRFCListGroupViewHolder;
            }

            // Setting the checkbox runs the same detach, set and attach steps as the child rows,
            // for the same reason.
            viewHolder.TitleTextView.Text = _sortedRFC[groupPosition].Key;

            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // The group shows as checked only when none of its items is unselected. Groups made by
            // GroupBy always hold at least one item.
            viewHolder.GroupCheckBox.Checked = !_sortedRFC[groupPosition].ToList().Any(x => !x.IsSelected);
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                // Every item in the group takes the checkbox's new state. The redraw then updates
                // each child checkbox.
                _sortedRFC[groupPosition].ToList().ForEach(x => x.IsSelected = viewHolder.GroupCheckBox.Checked);
                NotifyDataSetChanged();
            }));

            // The cast requires the adapter to be attached to an ExpandableListView. The arrow
            // comes from the list's own expanded state for this position.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_keyboard_arrow_down_black_24dp);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_keyboard_arrow_up_grey_24dp);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// This runs when the adapter is set as the list's child click listener. It returns true so
        /// the list does not handle the click as well.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition,
            long id)
        {
            var item = _sortedRFC[groupPosition].ToList()[childPosition];

            // In editing mode a click toggles the selection, the same as the child checkbox does.
            // Outside editing mode the item is passed to OnItemClicked subscribers.
            if (IsEditing)
            {
                item.IsSelected = !item.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, item);
            }
            return true;
        }
    }
}
