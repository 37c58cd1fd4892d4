/*
 * Shows material headers in an expandable list, grouped by cost code description and ordered
 * according to SortBy. The grouped view is rebuilt only inside NotifyDataSetChanged, which
 * re-sorts the source list, raises OnDataSetChanged and then refreshes the list. In edit mode rows
 * show checkboxes and a delete button; selection is stored on each MaterialHeader's IsSelected
 * flag, and every checkbox change or edit-mode click re-runs that refresh. Outside edit mode a
 * child click raises OnItemClicked, while the delete button raises OnItemDeleted with the affected
 * header.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Material;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.Materials
{
    public class ViewMaterialExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        /// <summary>
        /// Source list held by reference; changes to it appear only after the next
        /// NotifyDataSetChanged.
        /// </summary>
        private List<MaterialHeader> _materials;
        /// <summary>
        /// Starts empty, so GroupCount is 0 until NotifyDataSetChanged has run PerformSort at least
        /// once.
        /// </summary>
        private List<IGrouping<string, MaterialHeader>> _sortedMaterials;
        private readonly Context _context;

        public event EventHandler<MaterialHeader> OnItemDeleted;
        public event EventHandler<MaterialHeader> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        /// <summary>
        /// Read on every row bind, so changing it needs a refresh before checkboxes and delete
        /// buttons appear or hide.
        /// </summary>
        public bool IsEditing { get; set; }
        public bool IsExpanded { get; set; }
        public Enumerations.SortBy SortBy { get; set; } = Enumerations.SortBy.Job;

        public ViewMaterialExpandableAdapter(Context context, List<MaterialHeader> materials)
        {
            _sortedMaterials = new List<IGrouping<string, MaterialHeader>>();
            _materials = materials;
            _context = context;
        }

        /// <summary>
        /// GroupBy keeps groups in order of first appearance and keeps children in their incoming
        /// order, so the OrderBy/ThenBy chain sets child order within each cost code group, and the
        /// final OrderBy with a comparer sets group order. MaterialDate.Value throws if any header
        /// has no date, so every header must carry one.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case Enumerations.SortBy.Job:
                    // Job mode: children ordered by date, then by job description; groups ordered
                    // by cost code using DescriptionIdComparer.
                    _sortedMaterials = _materials.OrderBy(x => x.MaterialDate.Value)
                        .ThenBy(x => x.job_full_description)
                        .GroupBy(x => x.cost_code_full_description)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                        .ToList();
                    break;
                // Date mode groups by cost code as well, with DateTimeCompare ordering the group
                // keys.
                case Enumerations.SortBy.Date:
                    // Sorting by the date value orders children chronologically within a job,
                    // across years as well.
                    _sortedMaterials = _materials.OrderBy(x => x.job_full_description)
                        .ThenBy(x => x.MaterialDate.Value)
                        .GroupBy(x => x.cost_code_full_description)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DateTimeCompare())
                        .ToList();
                    break;
                case Enumerations.SortBy.Item:
                    // Headers with more than one item sort as "Multiple Items", matching the label
                    // shown in their row; a header with no items sorts under an empty string.
                    _sortedMaterials = _materials.OrderBy(x => x.MaterialDate.Value)
                        .ThenBy(x => x.MaterialItems.Count > 1 ? "Multiple Items" : x.MaterialItems.FirstOrDefault()?.item_full_description ?? string.Empty)
                        .GroupBy(x => x.cost_code_full_description)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                        .ToList();
                    break;
                // Any other SortBy value leaves the previous grouping in place.
                default:
                    break;
            }
        }

        public override int GroupCount => _sortedMaterials.Count;

        public override bool HasStableIds => false;

        /// <summary>
        /// Re-sorting comes before the base call so the list redraws from the fresh grouping, and
        /// OnDataSetChanged subscribers run before that redraw.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Headers are managed objects, so they are wrapped to pass through the
            // Java.Lang.Object return type.
            return new JavaObjectWrapper<MaterialHeader>()
            {
                Obj = _sortedMaterials[groupPosition].ToList()[childPosition]
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // The grouping is materialised to a list on each call, here and in the other lookups
            // by position.
            return _sortedMaterials[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // This holder is discarded when a recycled view supplies its own through Tag.
            var viewHolder = new ViewMaterialListChildViewHolder();

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.material_list_child_item, parent, false);
                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.material_list_child_checkbox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.material_list_child_delete);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.material_list_child_title);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.material_list_child_detail);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.material_list_child_badge);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewMaterialListChildViewHolder;
            }

            var material = _sortedMaterials[groupPosition].ToList()[childPosition];

            string sourceTitle = "";
            string sourceName = "";
            string description = "";

            var item = material.MaterialItems.FirstOrDefault();

            // Both defaults cover a header with no items; the text and zero quantity are then
            // shown in the row.
            string unitDescription = item != null ? item.UnitNo : "Error retrieving unit number";
            decimal quantity = item != null ? item.Quantity : 0;

            // A non-blank vendor wins; otherwise the row names the warehouse, even if that
            // description is empty.
            if (!string.IsNullOrWhiteSpace(material.vendor_full_description))
            {
                sourceTitle = "Vendor";
                sourceName = material.vendor_full_description;
            }
            else
            {
                sourceTitle = "Warehouse";
                sourceName = material.warehouse_full_description;
            }

            // Multi-item headers summarise as a count, for example 3 items shows "Multiple Items"
            // with the line "3 items" instead of one item's quantity and unit.
            if (material.MaterialItems.Count > 1)
            {
                description = "Multiple Items";
                unitDescription = "items";
                quantity = material.MaterialItems.Count;
            }
            else
            {
                description = item != null ? item.item_full_description : "Error retrieving item description";
            }

            // Prefixes the cost code with "phase / " only when a phase description exists.
            var phaseCode = !string.IsNullOrEmpty(material.phase_full_description) ? material.phase_full_description + " / " : "";

            // The row shows whatever the groups do not already order by: Job mode leads with the
            // date, Date mode shows the job, and Item mode moves the date into the title.
            switch (SortBy)
            {
                case Enumerations.SortBy.Job:
                    viewHolder.TitleTextView.Text = description ?? "";
                    viewHolder.DetailTextView.Text = material.MaterialDate.Value.ToString("MM/dd/yyyy - ddd") + " \n" +
                        sourceTitle + ": " + sourceName + " " +
                        $"\nTo: {phaseCode}{material.cost_code_full_description} \n{quantity} {unitDescription}";
                    break;
                case Enumerations.SortBy.Date:
                    viewHolder.TitleTextView.Text = description ?? "";
                    viewHolder.DetailTextView.Text = material.job_full_description + " \n" +
                        sourceTitle + ": " + sourceName + " \nTo: " +
                        $"{phaseCode}{material.cost_code_full_description} \n{quantity} {unitDescription}";
                    break;
                case Enumerations.SortBy.Item:
                    viewHolder.TitleTextView.Text = material.MaterialDate.Value.ToString("MM/dd/yyyy - ddd") ?? "";
                    viewHolder.DetailTextView.Text = material.job_full_description + " \n" +
                        sourceTitle + ": " + sourceName + " \nTo: " +
                        $"{phaseCode}{material.cost_code_full_description} \n{quantity} {unitDescription}";
                    break;
            }

            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;

            // The old listener is removed before Checked is set, so restoring the state on a
            // recycled view does not fire a previous row's handler, change another material's
            // selection and trigger a refresh.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ChildCheckbox.Checked = material.IsSelected;
            // Each check change stores the new state on the material and refreshes, which re-sorts
            // and redraws the group checkbox.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                material.IsSelected = viewHolder.ChildCheckbox.Checked;
                NotifyDataSetChanged();
            }));

            // The button only raises the event; removing the material from the source list and
            // refreshing is left to subscribers.
            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                OnItemDeleted?.Invoke(this, material);
            }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<string>()
            {
                Obj = _sortedMaterials[groupPosition].Key
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            // Ids are plain positions, consistent with HasStableIds being false, since re-sorting
            // can move groups.
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewMaterialListGroupViewHolder();

            if (convertView == null)
            {
                var inflater = LayoutInflater.From(parent.Context);
                convertView = inflater.Inflate(Resource.Layout.material_list_group_item, parent, false);
                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.material_list_group_checkbox);
                viewHolder.HoursTextView = convertView.FindViewById<TextView>(Resource.Id.material_list_group_badge);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.material_list_group_title);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.material_list_group_toggle);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewMaterialListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedMaterials[groupPosition].Key;

            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when no child in the group is unselected; GroupBy never yields empty
            // groups.
            viewHolder.GroupCheckBox.Checked = !_sortedMaterials[groupPosition].ToList().Any(x => !x.IsSelected);
            // Applies the group checkbox state to every material in the group, then refreshes so
            // each child checkbox follows.
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                _sortedMaterials[groupPosition].ToList().ForEach(x => x.IsSelected = viewHolder.GroupCheckBox.Checked);
                NotifyDataSetChanged();
            }));
            // Same arrow rule as the group header: down when expanded, right when collapsed.
            if ((parent as ExpandableListView).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_arrow_down_black_24dp);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.ic_arrow_right_black_24dp);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Children must be selectable so child clicks reach OnChildClick.
            return true;
        }

        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var item = _sortedMaterials[groupPosition].ToList()[childPosition];

            // In edit mode a click toggles selection instead of opening the item.
            if (IsEditing)
            {
                item.IsSelected = !item.IsSelected;
                NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, item);
            }

            // Returning true marks the click as handled.
            return true;
        }
    }
}
