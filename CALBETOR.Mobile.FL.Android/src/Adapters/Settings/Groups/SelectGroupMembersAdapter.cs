/*
 * Lists group members with a name and a selection switch, and writes each switch change straight
 * onto that member's IsSelected. When disableClockedInMembers is true, members with a non-empty
 * EmployeeClockedInJobNo are shown in light grey with their switch disabled. OnCheckedChanged
 * carries empty arguments, so the changed member can only be found through the list itself.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Listeners;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups;

namespace CALBETOR.Mobile.FL.Android.Adapters.Settings.Groups
{
    public class SelectGroupMembersAdapter : RecyclerView.Adapter
    {
        List<GroupMember> _groupMembers;
        /// <summary>
        /// Set only at construction; no member changes it afterwards.
        /// </summary>
        bool _disableClockedInMembers;

        public event EventHandler OnCheckedChanged;

        public SelectGroupMembersAdapter(List<GroupMember> groupMembers, bool disableClockedInMembers)
        {
            _groupMembers = groupMembers;
            _disableClockedInMembers = disableClockedInMembers;
        }

        public override int ItemCount => _groupMembers.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) 
        {
            var groupMember = _groupMembers[position];
            var viewHolder = holder as SelectGroupMemberViewHolder;
            viewHolder.TitleTextView.Text = groupMember.FullName;
            viewHolder.SelectSwitch.Checked = groupMember.IsSelected;
            // A null or empty job number counts as not clocked in, so that member stays
            // selectable.
            if (_disableClockedInMembers && !string.IsNullOrEmpty(groupMember.EmployeeClockedInJobNo))
            {
                viewHolder.TitleTextView.SetTextColor(Color.LightGray);
                viewHolder.SelectSwitch.Enabled = false;
            }
            else
            {
                // The else branch resets colour and enabled state so a recycled holder from a
                // disabled row becomes usable again.
                viewHolder.TitleTextView.SetTextColor(Color.Black);
                viewHolder.SelectSwitch.Enabled = true;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) 
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_settings_group_member_select, parent, false);
            return new SelectGroupMemberViewHolder(view, OnChecked);
        }

        /// <summary>
        /// Stores every reported value, even an unchanged one, and raises the event each time.
        /// </summary>
        void OnChecked(int position, bool isChecked)
        {
            _groupMembers[position].IsSelected = isChecked;
            OnCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
