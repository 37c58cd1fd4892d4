/*
 * Wraps a swipeable clock-in/out group row and finds its two image buttons, title and detail text
 * views, and foreground and background views by id. Each button sends its own action to its own
 * listener with the row's current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewHolders.AbstractViewHolders;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewClockInOutGroupViewHolder : RecyclerView.ViewHolder, ISwipeableViewHolder
    {
        public TextView TitleTextView { get; set; }

        public TextView DetailTextView { get; set; }

        public ImageButton SwitchImageButton { get; set; }

        public ImageButton ClockOutImageButton { get; set; }

        public View ForegroundView { get; set; }

        public View BackgroundView { get; set; }

        public ViewClockInOutGroupViewHolder(View itemView, Action<int> clockOutListener, Action<int> switchListener)
            : base(itemView)
        {
            // The right button carries the clock-out action and the left button the switch action,
            // so swapping these ids swaps which listener a tap reaches.
            ClockOutImageButton = itemView.FindViewById<ImageButton>(Resource.Id.rightButton);
            SwitchImageButton = itemView.FindViewById<ImageButton>(Resource.Id.leftButton);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            DetailTextView = itemView.FindViewById<TextView>(Resource.Id.detailTextView);
            ForegroundView = itemView.FindViewById<View>(Resource.Id.foregroundView);
            BackgroundView = itemView.FindViewById<View>(Resource.Id.backgroundView);

            // AdapterPosition is read at tap time and can be RecyclerView.NoPosition (-1) for a
            // row that has just been removed.
            ClockOutImageButton.Click += (object sender, EventArgs args) => { clockOutListener(AdapterPosition); };
            SwitchImageButton.Click += (object sender, EventArgs args) => { switchListener(AdapterPosition); };
        }
    }
}
