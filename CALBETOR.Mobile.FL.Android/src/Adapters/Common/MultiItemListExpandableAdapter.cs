/*
 * Backs an ExpandableListView with two fixed groups. Position 0 shows the caller's selected list,
 * and position 1 shows _filteredItems, which the filter replaces with a fresh copy on each
 * publish. Rows show a check box that mirrors IsSelected. OnChildClick flips the selection, copies
 * it onto matching entries in _allItems, adds the item to or removes it from _selectedItems, and
 * redraws. The selected list is the caller's own object and is edited in place; the adapter raises
 * no event for a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Filters.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using AndroidExpandableListView = Android.Widget.ExpandableListView;
using AndroidResource = CALBETOR.Mobile.FL.Android.Resource;

namespace CALBETOR.Mobile.FL.Android.Adapters.Common
{
    /// <summary>
    /// Lets the user check several items in two groups, Selected and All. Only the All group is
    /// filtered. Tapping a row checks or unchecks its item: IsSelected is set on every entry of
    /// either list that stands for that item, and the item joins or leaves the selected list.
    /// </summary>
    public class MultiItemListExpandableAdapter : BaseExpandableListAdapter, IFilterable, AndroidExpandableListView.IOnChildClickListener
    {
        Context _context;
        ItemListFilter _filter;

        List<ItemListViewModel> _allItems;
        List<ItemListViewModel> _selectedItems;
        List<ItemListViewModel> _filteredItems;

        private const int POSITION_SELECTED_ITEMS = 0;
        private const int POSITION_ALL_ITEMS = 1;

        public MultiItemListExpandableAdapter(Context context, List<ItemListViewModel> allItems, List<ItemListViewModel> selectedItems)
        {
            _context = context;
            _allItems = allItems;
            _selectedItems = selectedItems;
            // The All group shows the caller's live list until the filter first publishes results.
            _filteredItems = _allItems;
            // The filter works over the full list, and its results only ever replace what the All
            // group shows.
            _filter = new ItemListFilter(_allItems);

            _filter.OnResultsPublished += (sender, args) =>
            {
                // Copied into a new list, so the rows do not show the collection the filter handed
                // over.
                _filteredItems = new List<ItemListViewModel>(args);
                NotifyDataSetChanged();
            };
        }

        /// <summary>
        /// Both groups exist even when a list is empty.
        /// </summary>
        public override int GroupCount => 2;

        public override bool HasStableIds => false;

        public global::Android.Widget.Filter Filter => _filter;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<ItemListViewModel>
            {
                Obj = GetItem(groupPosition, childPosition)
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Ids come from positions, like GetGroupId, so they change whenever a list changes.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return GetGroupItems(groupPosition).Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            MultiItemListChildViewHolder viewHolder;

            // Inflated only when there is no recycled row. The holder in Tag keeps both views for
            // reuse.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(AndroidResource.Layout.MultiItemListChildLayout, parent, false);
                viewHolder = new MultiItemListChildViewHolder
                {
                    TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView),
                    IsSelectedCheckBox = convertView.FindViewById<CheckBox>(AndroidResource.Id.checkbox_multiitemlist_child)
                };
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as MultiItemListChildViewHolder;
            }

            var item = GetItem(groupPosition, childPosition);
            viewHolder.TitleTextView.Text = item.FullDescription;
            // The row takes the tap; the check box only shows the state.
            viewHolder.IsSelectedCheckBox.Checked = item.IsSelected;
            // The check box is disabled together with the row for items that can't be toggled.
            viewHolder.IsSelectedCheckBox.Enabled = item.IsEnabled;
            convertView.Enabled = item.IsEnabled;

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<List<ItemListViewModel>>
            {
                Obj = GetGroupItems(groupPosition)
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            MultiItemListGroupViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(AndroidResource.Layout.MultiItemListGroupLayout, parent, false);
                viewHolder = new MultiItemListGroupViewHolder
                {
                    TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView),
                    ToggleImageView = convertView.FindViewById<ImageView>(AndroidResource.Id.imageview_multiitemlist_group)
                };
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as MultiItemListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = groupPosition == POSITION_SELECTED_ITEMS ? "Selected" : "All";
            // These groups can collapse, and the arrow icon follows isExpanded on each redraw.
            viewHolder.ToggleImageView.SetImageResource(isExpanded ? AndroidResource.Drawable.ic_expand_less_black_24dp : AndroidResource.Drawable.ic_expand_more_black_24dp);

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return GetItem(groupPosition, childPosition).IsEnabled;
        }

        public bool OnChildClick(AndroidExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var item = GetItem(groupPosition, childPosition);

            if (item.IsEnabled)
            {
                // For example, tapping an unchecked item with No 42 in All checks that entry and
                // every _allItems entry with No 42. It then appends the tapped object to
                // _selectedItems unless an entry with No 42 is already there.
                var isSelected = !item.IsSelected;

                item.IsSelected = isSelected;
                // Every match in the full list is updated, including entries the filter currently
                // hides, so they show the new state when a later filter result brings them back.
                _allItems.Where(x => IsSameItem(x, item)).ToList().ForEach(x => x.IsSelected = isSelected);

                if (isSelected)
                {
                    // Copies with the same No count as already present, so no duplicate row is
                    // added.
                    if (!_selectedItems.Any(x => IsSameItem(x, item)))
                    {
                        // Appended at the end, so the Selected group lists items in the order they
                        // were checked.
                        _selectedItems.Add(item);
                    }
                }
                else
                {
                    // Removes the tapped entry and every copy with the same No. A tap in the
                    // Selected group removes that row itself.
                    _selectedItems.RemoveAll(x => IsSameItem(x, item));
                }

                // Redraws both groups because one tap can change rows in each.
                NotifyDataSetChanged();
            }

            return true;
        }

        /// <summary>
        /// Entries stand for the same item when they are one object or carry the same number; the
        /// selected list may hold copies of the entries in the full list.
        /// </summary>
        private static bool IsSameItem(ItemListViewModel x, ItemListViewModel item)
        {
            // An item with a null or empty No matches only itself. Two number-less entries never
            // count as the same, even with equal descriptions.
            return ReferenceEquals(x, item) || (!string.IsNullOrEmpty(item.No) && x.No == item.No);
        }

        private List<ItemListViewModel> GetGroupItems(int groupPosition)
        {
            // Position 0 is the caller's live list, so clicks that edit it change this group's
            // rows directly.
            return groupPosition == POSITION_SELECTED_ITEMS ? _selectedItems : _filteredItems;
        }

        private ItemListViewModel GetItem(int groupPosition, int childPosition)
        {
            // No bounds check; child positions come from GetChildrenCount on the same list.
            return GetGroupItems(groupPosition)[childPosition];
        }
    }
}
