/*
 * Wraps a child row of an expandable clock-in/out list and finds its two buttons, image and text
 * views by id. Each button reports a group/child pair that the holder stores, so binding code must
 * call UpdatePosition on every bind.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewClockInOutListChildViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Both fields start at 0, so a tap before the first UpdatePosition call reports (0, 0).
        /// </summary>
        private int _childPosition;
        private int _groupPosition;

        public TextView TitleTextView { get; set; }

        public TextView DetailTextView { get; set; }

        public TextView SubDetailTextView { get; set; }

        public ImageView DetailImageView { get; set; }

        public ImageButton SwitchImageButton { get; set; }

        public ImageButton ClockOutImageButton { get; set; }

        public ViewClockInOutListChildViewHolder(View itemView, Action<int, int> clockOutListener, Action<int, int> switchListener)
            : base(itemView)
        {
            ClockOutImageButton = itemView.FindViewById<ImageButton>(Resource.Id.rightButton);
            SwitchImageButton = itemView.FindViewById<ImageButton>(Resource.Id.leftButton);
            DetailImageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            DetailTextView = itemView.FindViewById<TextView>(Resource.Id.detailTextView);
            SubDetailTextView = itemView.FindViewById<TextView>(Resource.Id.subDetailTextView);

            // The stored pair is used instead of AdapterPosition, which is only a single flat
            // index. After UpdatePosition(1, 3), a clock-out tap calls the listener with (1, 3).
            ClockOutImageButton.Click += (object sender, EventArgs args) => { clockOutListener(_groupPosition, _childPosition); };
            SwitchImageButton.Click += (object sender, EventArgs args) => { switchListener(_groupPosition, _childPosition); };
        }

        public void UpdatePosition(int groupPosition, int childPosition)
        {
            _groupPosition = groupPosition;
            _childPosition = childPosition;
        }
    }
}
