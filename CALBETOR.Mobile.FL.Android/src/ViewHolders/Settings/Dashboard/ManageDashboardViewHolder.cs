/*
 * Wraps a dashboard settings row that has a title, a disclosure image and a switch. Row taps go to
 * one listener and switch changes to another, each with the row's adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Dashboard
{
    public class ManageDashboardViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

        public ImageView DisclosureImageView { get; set; }

        public Switch ToggleSwitch { get; set; }

        public ManageDashboardViewHolder(View itemView, Action<int> clickListener, Action<int, bool> switchListener) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            DisclosureImageView = itemView.FindViewById<ImageView>(Resource.Id.disclosureImageView);
            ToggleSwitch = itemView.FindViewById<Switch>(Resource.Id.toggleSwitch);

            // AdapterPosition is read when the event fires, so after rows move the listener still
            // gets the row's current index.
            itemView.Click += (object sender, EventArgs args) => { clickListener(AdapterPosition); };
            // Setting Checked from code also fires this handler whenever the state actually
            // changes.
            ToggleSwitch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) => { switchListener(AdapterPosition, args.IsChecked); };
        }
    }
}
