/*
 * Shows a read-only list of one group's member names, or a single empty-message row when the group
 * has no members. It reports at least one item and picks the empty or member view type from
 * whether GroupMembers has any entries. Rows have no click handling.
 */
using System;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Listeners;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Groups
{
    public class ViewGroupAdapter : RecyclerView.Adapter
    {
        private Group _group;

        public ViewGroupAdapter(Group group)
        {
            _group = group;
        }

        /// <summary>
        /// One row minimum. For example, 0 members give 1 row for the message, and 4 members give 4
        /// rows.
        /// </summary>
        public override int ItemCount => Math.Max(_group.GroupMembers.Count, 1);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The view type comes from GetItemViewType, so the empty case never indexes into
            // GroupMembers.
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_EMPTY:
                    var emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.MessageTextView.SetText(Resource.String.settings_view_group_empty_message);
                    break;

                case VIEW_TYPE_ITEM:
                    var groupMember = _group.GroupMembers[position];
                    var viewHolder = holder as ViewGroupViewHolder;
                    viewHolder.TitleTextView.Text = groupMember.FullName;
                    break;
            } 
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;
            // Uses the same emptiness test as GetItemViewType rather than the viewType argument,
            // so the holder always matches the type.
            if (_group.GroupMembers.Any())
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_settings_group_member, parent, false);
                viewHolder = new ViewGroupViewHolder(view);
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
            // Every position gets the same type, since the list is either all members or the
            // single empty row.
            if (!_group.GroupMembers.Any())
                return VIEW_TYPE_EMPTY;

            return VIEW_TYPE_ITEM;
        }

        #region Constants

        /// <summary>
        /// Ids shared by GetItemViewType and OnBindViewHolder.
        /// </summary>
        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;

        #endregion
    }
}
