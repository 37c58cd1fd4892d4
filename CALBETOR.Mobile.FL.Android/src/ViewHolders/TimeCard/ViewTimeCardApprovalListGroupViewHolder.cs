/*
 * Wraps a group header of an expandable approval list and finds its checkbox, text views and
 * toggle image by id. Checkbox changes are reported with a position stored through UpdatePosition.
 * Reporting happens only after UpdateCheckedChange(true), because the gate starts off.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewTimeCardApprovalListGroupViewHolder : RecyclerView.ViewHolder
    {
        private int _position;
        private bool _isCheckedChangedEnabled;

        public CheckBox GroupCheckBox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView DetailTextView{ get; set; }

        public TextView HoursTextView { get; set; }

        public TextView StatusTextView { get; set; }

        public ImageView ToggleImageView { get; set; }

        public ViewTimeCardApprovalListGroupViewHolder(View itemView, Action<int, bool> checkedChangeListener)
            : base(itemView)
        {
            GroupCheckBox = itemView.FindViewById<CheckBox>(Resource.Id.checkBox);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            DetailTextView = itemView.FindViewById<TextView>(Resource.Id.detailTextView);
            HoursTextView = itemView.FindViewById<TextView>(Resource.Id.hoursTextView);
            ToggleImageView = itemView.FindViewById<ImageView>(Resource.Id.toggleImageView);
            StatusTextView = itemView.FindViewById<TextView>(Resource.Id.statusTextView);

            // After UpdatePosition(1), with the gate open, unchecking the box calls the listener
            // with (1, false). With the gate closed, nothing is reported.
            GroupCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { if (_isCheckedChangedEnabled) { checkedChangeListener(_position, args.IsChecked); } };
        }

        public void UpdatePosition(int position)
        {
            _position = position;
        }

        /// <summary>
        /// Closing the gate while code sets Checked keeps that change from being reported as a user
        /// action.
        /// </summary>
        public void UpdateCheckedChange(bool isEnabled)
        {
            _isCheckedChangedEnabled = isEnabled;
        }
    }
}
