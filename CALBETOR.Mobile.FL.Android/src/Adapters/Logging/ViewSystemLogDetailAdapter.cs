/*
 * Shows key/value details as an expandable list, with each dictionary key as a group header and
 * its value as that group's single child row. Groups and children are both looked up by position
 * in the dictionary's enumeration order, so a key and its value always share the same group index.
 * Row views are recycled through view holders stored in each view's Tag. The group arrow icon
 * reflects whether the hosting list currently has that group expanded.
 */
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewHolders.Logging;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.Logging
{
    public class ViewSystemLogDetailAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// The dictionary is held by reference, so changes made to it by the caller show up on the
        /// next redraw.
        /// </summary>
        private Dictionary<string, string> _infoDictionary;

        public ViewSystemLogDetailAdapter(Dictionary<string, string> infoDictionary)
        {
            _infoDictionary = infoDictionary;
        }

        /// <summary>
        /// One group per key; an empty dictionary yields an empty list.
        /// </summary>
        public override int GroupCount => _infoDictionary.Count;

        public override bool HasStableIds => true;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Dictionary keys and values enumerate in matching order, so this value belongs to the
            // key GetGroup returns for the same position; a position past the end yields null.
            return _infoDictionary.Values.ElementAtOrDefault(groupPosition);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Every group has exactly one child, its value, so childPosition is ignored in the
            // lookups here.
            return 1;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewSystemLogDetailListChildViewHolder viewHolder;
            if (convertView == null)
            {
                // A new row is inflated only when no recycled view is offered, and its holder is
                // kept in Tag so later reuse skips the view lookups.
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.syslog_detail_list_child_item, parent, false);

                viewHolder = new ViewSystemLogDetailListChildViewHolder(convertView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewSystemLogDetailListChildViewHolder;
            }

            // Reads the same position from Values that GetGroupView reads from Keys, which pairs
            // each title with its own detail text.
            viewHolder.DetailTextView.Text = _infoDictionary.Values.ElementAtOrDefault(groupPosition);

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return _infoDictionary.Keys.ElementAtOrDefault(groupPosition);
        }

        public override long GetGroupId(int groupPosition)
        {
            return GetCombinedGroupId(groupPosition);
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ViewSystemLogDetailListGroupViewHolder viewHolder;
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.syslog_detail_list_group_item, parent, false);

                viewHolder = new ViewSystemLogDetailListGroupViewHolder(convertView);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewSystemLogDetailListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _infoDictionary.Keys.ElementAtOrDefault(groupPosition);
            // The parent is cast to ExpandableListView, so this adapter relies on being attached
            // to one; the arrow points down for an expanded group and right for a collapsed one.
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
            // Child rows only display text and take no clicks.
            return false;
        }
    }
}
