/*
 * Drives a two-level navigation menu in an ExpandableListView: each top-level MenuItemViewModel is
 * a group, and its MenuItems are that group's children. The same object is also the list's child
 * and group click listener and raises OnItemClick for the tapped item. Groups without children
 * count as plain entries and raise OnItemClick, while groups that have children return false so
 * the list view does its own expanding and collapsing. IDs are built from positions and
 * HasStableIds is false, and row views are reused through a view holder kept in each view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using CALBETOR.Mobile.FL.Android.ViewHolders.Navigation;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;
using Java.Lang;
using Object = Java.Lang.Object;

namespace CALBETOR.Mobile.FL.Android.Adapters.Navigation
{
    public class MenuExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener, ExpandableListView.IOnGroupClickListener
    {
        public event EventHandler<MenuItemViewModel> OnItemClick;
        private List<MenuItemViewModel> _menuItems;

        public MenuExpandableAdapter(List<MenuItemViewModel> menuItems)
        {
            _menuItems = menuItems;
        }

        public override int GroupCount => _menuItems.Count;

        public override bool HasStableIds => false;

        /// <summary>
        /// Returns the packed child ID as the child object, not the menu item.
        /// </summary>
        public override Object GetChild(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        /// <summary>
        /// GetCombinedChildId packs the group and child positions into one long, so IDs follow
        /// positions.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _menuItems[groupPosition].MenuItems.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            MenuListChildViewHolder viewHolder = null;
            var item = _menuItems[groupPosition].MenuItems[childPosition];

            // A new view gets a holder stored in its Tag; a recycled view reuses that holder
            // instead of looking up its subviews again.
            if(convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MenuListChildItemView, parent, false);
                viewHolder = new MenuListChildViewHolder(convertView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as MenuListChildViewHolder;
            }

            viewHolder.TitleTextView.SetText(item.TitleResourceID);
            // Set on every bind so a recycled row doesn't keep the highlight of the item it showed
            // before.
            convertView.SetBackgroundColor(item.IsSelected ? Color.LightGray : Color.White);
            
            return convertView;
        }

        public override Object GetGroup(int groupPosition)
        {
            return groupPosition;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            MenuListGroupViewHolder viewHolder = null;
            var item = _menuItems[groupPosition];

            if(convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MenuListGroupItemView, parent, false);
                viewHolder = new MenuListGroupViewHolder(convertView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as MenuListGroupViewHolder;
            }

            viewHolder.TitleTextView.SetText(item.TitleResourceID);
            // Gone rather than Invisible, so childless groups take up no room for the arrow.
            viewHolder.ToggleImageView.Visibility = item.MenuItems.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.IconImageView.SetImageResource(item.IconResourceID);
            convertView.SetBackgroundColor(item.IsSelected ? Color.LightGray : Color.White);

            // Asks the list view whether the group is open, so the icon shows collapse when
            // expanded and expand when closed.
            if (((ExpandableListView)parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.collapse);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.expand);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Returning true marks the child click as handled.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var item = _menuItems[groupPosition].MenuItems[childPosition];
            OnItemClick?.Invoke(this, item);
            return true;
        }

        public bool OnGroupClick(ExpandableListView parent, View clickedView, int groupPosition, long id)
        {
            var item = _menuItems[groupPosition];

            // Only a group without children is reported as a selection; returning false in both
            // cases leaves expanding and collapsing to the list view.
            if(item.MenuItems.Count == 0)
            {
                OnItemClick?.Invoke(this, item);
            }

            return false;
        }
    }
}
