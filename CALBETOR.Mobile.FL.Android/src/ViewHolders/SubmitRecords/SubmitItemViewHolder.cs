/*
 * Wraps a submit-records row. It finds the status image and the checkbox, then sends row taps to
 * one listener and checkbox changes to another, each with the current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.SubmitRecords
{
    public class SubmitItemViewHolder : RecyclerView.ViewHolder
    {
        public ImageView SubmitStatusImageView;
        public CheckBox CheckBox { get; set; }

        public SubmitItemViewHolder(View itemView, Action<int> clickListener, Action<int, bool> checkListener) : base(itemView)
        {
            SubmitStatusImageView = itemView.FindViewById<ImageView>(Resource.Id.submitStatusImageView);
            CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.submitItemCheckBox);

            itemView.Click += (object sender, EventArgs args) => { clickListener(AdapterPosition); };
            // Checking the box on the fourth row calls checkListener with (3, true); setting
            // Checked from code fires this handler too.
            CheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { checkListener(AdapterPosition, args.IsChecked); };
        }
    }
}
