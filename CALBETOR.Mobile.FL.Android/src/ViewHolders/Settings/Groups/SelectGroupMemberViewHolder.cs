/*
 * Wraps a group-member row with a switch and a title, and reports each switch change to the
 * listener with the row's current adapter position and the new state.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups
{
    public class SelectGroupMemberViewHolder : RecyclerView.ViewHolder
    {
        public Switch SelectSwitch { get; set; }

        public TextView TitleTextView { get; set; }

        public SelectGroupMemberViewHolder(View itemView, Action<int, bool> listener) : base(itemView)
        {
            SelectSwitch = itemView.FindViewById<Switch>(Resource.Id.selectSwitch);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);

            // Setting Checked from code during binding also fires this handler whenever the state
            // changes.
            SelectSwitch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { listener(AdapterPosition, args.IsChecked); };
        }
    }
}
