/*
 * Shows a list of groups, each row with the group's name, its member count and its IsAdminMade
 * flag, or a single empty-message row when there are no groups. The empty case works by reporting
 * one item and choosing the view type from whether the list has any entries. OnCreateViewHolder
 * and GetItemViewType must therefore apply the same test. Tapping a group row raises OnItemClick
 * with that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Listeners;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Groups
{
    public class ManageGroupsAdapter : RecyclerView.Adapter
    {
        private List<Group> _groups;

        public event EventHandler<Group> OnItemClick;

        public ManageGroupsAdapter(List<Group> groups)
        {
            _groups = groups;
        }

        /// <summary>
        /// Math.Max keeps one row for the empty message. For example, 0 groups gives 1 row and 3
        /// groups give 3 rows.
        /// </summary>
        public override int ItemCount => Math.Max(_groups.Count, 1);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Branches on the holder's view type, which GetItemViewType set from whether the list
            // is empty.
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_EMPTY:
                    var emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.MessageTextView.SetText(Resource.String.settings_manage_groups_empty_message);
                    break;

                case VIEW_TYPE_ITEM:
                    var group = _groups[position];
                    var viewHolder = holder as ManageGroupViewHolder;
                    viewHolder.TitleTextView.Text = group.GroupName;
                    // If GroupMembers is null, the null-conditional makes the count text null
                    // rather than a number.
                    viewHolder.CountTextView.Text = group.GroupMembers?.Count().ToString();
                    viewHolder.IsAdminMade = group.IsAdminMade;
                    break;
            } 
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;
            // The layout is chosen from the list itself, not from viewType; both use the same
            // emptiness test, so they agree while the list stays unchanged.
            if (_groups.Any())
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_manage_group, parent, false);
                viewHolder = new ManageGroupViewHolder(view, OnClick);
            }
            else
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_empty, parent, false);
                viewHolder = new EmptyViewHolder(view);
            }
            return viewHolder;
        }

        public override int GetItemViewType(int position)
        {
            if (!_groups.Any())
                return VIEW_TYPE_EMPTY;

            return VIEW_TYPE_ITEM;
        }

        /// <summary>
        /// Positions come only from group row holders, because the empty row holder is given no
        /// click handler.
        /// </summary>
        void OnClick(int position)
        {
            OnItemClick?.Invoke(this, _groups[position]);
        }

        #region Constants

        /// <summary>
        /// View type ids returned by GetItemViewType and matched in OnBindViewHolder.
        /// </summary>
        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;

        #endregion
    }
}
