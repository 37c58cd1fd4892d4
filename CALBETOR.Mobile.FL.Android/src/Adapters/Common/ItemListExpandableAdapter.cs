/*
 * Backs an ExpandableListView with two fixed groups. Position 0 reads the caller's recently used
 * list, and position 1 reads _filteredItems, which the filter replaces with a fresh copy each time
 * it publishes results and then redraws. Counts, row views, selectability and clicks all go
 * through GetGroupItems and GetItem, so a child position always indexes the list its group
 * currently shows. The adapter is also the child click listener and reports an enabled pick
 * through OnItemClicked.
 */
using System;
using System.Collections.Generic;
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
    /// Lets the user pick one item from two groups, Recently Used and All. Only the All group is
    /// filtered; a row whose item is not enabled can't be picked.
    /// </summary>
    public class ItemListExpandableAdapter : BaseExpandableListAdapter, IFilterable, AndroidExpandableListView.IOnChildClickListener
    {
        Context _context;
        ItemListFilter _filter;

        List<ItemListViewModel> _allItems;
        List<ItemListViewModel> _recentlyUsedItems;
        List<ItemListViewModel> _filteredItems;

        /// <summary>
        /// Raised only for enabled items. A pick in the All group hands over the object from the
        /// filtered list.
        /// </summary>
        public event EventHandler<ItemListViewModel> OnItemClicked;

        private const int POSITION_RECENT_ITEMS = 0;
        private const int POSITION_ALL_ITEMS = 1;

        public ItemListExpandableAdapter(Context context, List<ItemListViewModel> allItems, List<ItemListViewModel> recentlyUsedItems)
        {
            _context = context;
            _allItems = allItems;
            _recentlyUsedItems = recentlyUsedItems;
            // The All group shows the caller's live list until the filter first publishes results.
            _filteredItems = _allItems;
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
        /// Both groups exist even when a list is empty; an empty group has no children.
        /// </summary>
        public override int GroupCount => 2;

        /// <summary>
        /// Ids are built from positions, which shift whenever the filter republishes, so they can't
        /// be stable.
        /// </summary>
        public override bool HasStableIds => false;

        public global::Android.Widget.Filter Filter => _filter;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The expandable list API needs a Java object, so the view model is wrapped.
            return new JavaObjectWrapper<ItemListViewModel>
            {
                Obj = GetItem(groupPosition, childPosition)
            };
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Combines the two positions into one id, in step with GetGroupId returning the
            // position.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return GetGroupItems(groupPosition).Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ItemListChildViewHolder viewHolder;

            // A row is inflated only when there is no recycled view. The holder kept in Tag lets
            // recycled rows skip FindViewById.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(AndroidResource.Layout.item_view_select_list_child, parent, false);
                viewHolder = new ItemListChildViewHolder
                {
                    TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView)
                };
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ItemListChildViewHolder;
            }

            var item = GetItem(groupPosition, childPosition);
            viewHolder.TitleTextView.Text = item.FullDescription;
            // Disabled rows look disabled. IsChildSelectable and OnChildClick separately stop them
            // from being picked.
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
            ItemListGroupViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(AndroidResource.Layout.item_view_select_list_group, parent, false);
                viewHolder = new ItemListGroupViewHolder
                {
                    TitleTextView = convertView.FindViewById<TextView>(AndroidResource.Id.titleTextView)
                };
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ItemListGroupViewHolder;
            }

            // Any group other than 0 is titled All.
            viewHolder.TitleTextView.Text = groupPosition == POSITION_RECENT_ITEMS ? "Recently Used" : "All";

            // Both groups always stay open.
            ((AndroidExpandableListView)parent).ExpandGroup(groupPosition);

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return GetItem(groupPosition, childPosition).IsEnabled;
        }

        /// <summary>
        /// The click is looked up in the lists the rows show, so a click in the All group picks
        /// from the current filtered list.
        /// </summary>
        public bool OnChildClick(AndroidExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var item = GetItem(groupPosition, childPosition);

            if (item.IsEnabled)
            {
                OnItemClicked?.Invoke(this, item);
            }

            // Returns true, so the click counts as handled even on a disabled row.
            return true;
        }

        private List<ItemListViewModel> GetGroupItems(int groupPosition)
        {
            // Any position other than 0 gives the filtered list.
            return groupPosition == POSITION_RECENT_ITEMS ? _recentlyUsedItems : _filteredItems;
        }

        private ItemListViewModel GetItem(int groupPosition, int childPosition)
        {
            // No bounds check; child positions come from GetChildrenCount on the same list.
            return GetGroupItems(groupPosition)[childPosition];
        }
    }
}
