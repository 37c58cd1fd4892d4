/*
 * Feeds an Android ExpandableListView with equipment records, regrouping them under a string key
 * chosen by SortBy. NotifyDataSetChanged rebuilds the grouped list from the original list, raises
 * OnDataSetChanged and then refreshes the views, so nothing shows until it is first called. Row
 * and group checkboxes write IsSelected back onto the shared records and re-notify. The delete
 * button, and child clicks made outside edit mode, hand the record to subscribers through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Equipment;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;

namespace CALBETOR.Mobile.FL.Android.Adapters.Equipment
{
    public class ViewEquipmentExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment> _equipment;
        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment> OnItemDeleted;
        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        /// <summary>
        /// Rebuilt only by PerformSort; it starts empty, so GroupCount is 0 until
        /// NotifyDataSetChanged runs.
        /// </summary>
        List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment>> _sortedEquipment;

        private readonly Context _context;

        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.UnitType> _unitTypes = new List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.UnitType>();

        public bool IsEditing { get; set; }

        public bool IsExpanded { get; set; }

        public SortBy SortBy { get; set; } = SortBy.Date;

        /// <summary>
        /// Stores the caller's lists as they are and does no grouping; call NotifyDataSetChanged
        /// before the list is shown.
        /// </summary>
        public ViewEquipmentExpandableAdapter(Context context, List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment> equipment, List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.UnitType> unitTypes)
        {
            _sortedEquipment = new List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment>>();
            _equipment = equipment;
            _context = context;
            _unitTypes = unitTypes;
        }

        /// <summary>
        /// Each branch first orders the records, then groups them; GroupBy keeps that element order
        /// inside each group, so children follow the first ordering while groups are reordered by
        /// key with the given comparer. A SortBy value with no branch leaves the previous grouping
        /// in place.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Date:
                    _sortedEquipment = _equipment.OrderBy(x => x.EquipmentDate).GroupBy(x => x.job_full_description, x => x).Select(x => x).OrderBy(x => x.Key, new Utils.DescriptionIdComparer()).ToList();
                    break;
                case SortBy.Equipment:
                    // Keys are two-digit month and day, a four-digit year, " - " and the
                    // abbreviated weekday, so every record needs an EquipmentDate here because
                    // .Value is read directly.
                    _sortedEquipment = _equipment.OrderBy(x => x.equipment_full_description).GroupBy(x => x.EquipmentDate.Value.ToString("MM/dd/yyyy - ddd"), x => x).Select(x => x).OrderBy(x => x.Key, new Utils.DateTimeCompare()).ToList();
                    break;
                case SortBy.Job:
                    _sortedEquipment = _equipment.OrderBy(x => x.EquipmentDate).GroupBy(x => x.equipment_full_description, x => x).Select(x => x).OrderBy(x => x.Key, new DescriptionIdComparer()).ToList();
                    break;
            }
        }

        public override int GroupCount => _sortedEquipment.Count;

        /// <summary>
        /// Ids are positions, which change whenever a re-sort regroups the data.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// Sorting must come before the base call, because Android re-reads GroupCount and the
        /// views from _sortedEquipment; subscribers to OnDataSetChanged already see the new
        /// grouping.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Materializes the group on each call and wraps the record so it can cross into Java
            // as an object.
            return new JavaObjectWrapper<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment>
            {
                Obj = _sortedEquipment[groupPosition].ToList()[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Android's helper packs the group and child positions into one long; like the group
            // ids, it is valid only for the current grouping.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _sortedEquipment[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A fresh holder is replaced by the stored one when a recycled view is reused.
            ViewEquipmentListChildViewHolder viewHolder = new ViewEquipmentListChildViewHolder();
            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.cell_equipment_child, parent, false);
                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.childCheckbox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.deleteImageButton);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.titleTextView);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.detailTextView);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.hoursTextView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewEquipmentListChildViewHolder;
            }

            var ticket = _sortedEquipment[groupPosition].ToList()[childPosition];

            // The title pairs two fields picked by SortBy. A null EquipmentDate yields null, which
            // concatenates as empty and leaves a leading space.
            switch (SortBy)
            {
                case SortBy.Date:
                    viewHolder.TitleTextView.Text = ticket.EquipmentDate?.ToString("MM/dd/yyyy - ddd") + " " + ticket.equipment_full_description;
                    break;
                case SortBy.Equipment:
                    viewHolder.TitleTextView.Text = ticket.equipment_full_description + " " + ticket.job_full_description;
                    break;
                case SortBy.Job:
                    viewHolder.TitleTextView.Text = ticket.EquipmentDate?.ToString("MM/dd/yyyy - ddd") + " " + ticket.job_full_description;
                    break;
            }

            // Gives "phase / cost code" when a phase description exists, otherwise the cost code
            // alone.
            viewHolder.DetailTextView.Text = (!string.IsNullOrEmpty(ticket?.phase_full_description) ? ticket?.phase_full_description + " / " : "") + ticket?.cost_code_full_description;
            viewHolder.HoursTextView.Text = FormatUsedUnits(ticket);
            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Clears the recycled view's old listener before Checked is set, so that restoring
            // this record's state does not fire a listener bound to another record.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = ticket.IsSelected;
            // Captures this row's record; a toggle stores the new state and re-sorts and redraws,
            // which also refreshes the group checkbox.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                ticket.IsSelected = viewHolder.ChildCheckbox.Checked;
                NotifyDataSetChanged();
            }));
            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                OnItemDeleted?.Invoke(this, ticket);
            }));
            return convertView;
        }

        /// <summary>
        /// With UnitType "I" and Units 3 this returns "Idle 3 Hours", and "X" gives "Down 3 Hours".
        /// Any other type gives "Used 3" plus the description of the _unitTypes entry whose Value
        /// matches, or a trailing space if none matches.
        /// </summary>
        private string FormatUsedUnits(CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment equipment)
        {
            var defaultUnitUsed = "Hours";
            var formattedUnitUsed = "Used";
            var appendString = _unitTypes?.FirstOrDefault(x => x.Value == equipment?.UnitType)?.UnitTypeDescription;
            switch (equipment?.UnitType)
            {
                case "I":
                    formattedUnitUsed = "Idle";
                    break;
                case "X":
                    formattedUnitUsed = "Down";
                    break;
                default:
                    defaultUnitUsed = appendString;
                    break;
            }

            return $"{formattedUnitUsed} {equipment?.Units} {defaultUnitUsed}";
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>
            {
                Obj = _sortedEquipment[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            // Matches the position-based ids that HasStableIds declares unstable.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ViewEquipmentListGroupViewHolder viewHolder = new ViewEquipmentListGroupViewHolder();
            if (convertView == null)
            {
                LayoutInflater inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.cell_equipment_group, parent, false);
                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.groupCheckBox);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.titleTextView);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.toggleImageView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewEquipmentListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedEquipment[groupPosition].Key;
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when no child is unselected; groups from GroupBy always hold at least
            // one record.
            viewHolder.GroupCheckBox.Checked = _sortedEquipment[groupPosition].ToList().Any(x => x.IsSelected == false) ? false : true;
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                // Applies the box's new state to every record in the group captured at bind time,
                // then regroups and redraws.
                _sortedEquipment[groupPosition].ToList().ForEach(x => x.IsSelected = viewHolder.GroupCheckBox.Checked);
                NotifyDataSetChanged();
            }));
            // Assumes the parent is the ExpandableListView itself; the chevron points up for
            // expanded groups and down for collapsed ones.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.chevron_up_24);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.chevron_down_24);
            }
            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// In edit mode a tap toggles the record's selection like its checkbox does. Otherwise the
        /// record goes to OnItemClicked. Returning true marks the click as handled.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Equipment ticket =
              _sortedEquipment[groupPosition].ToList()[childPosition];

            if (IsEditing)
            {
                ticket.IsSelected = !ticket.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, ticket);
            }
            return true;
        }
    }
}
