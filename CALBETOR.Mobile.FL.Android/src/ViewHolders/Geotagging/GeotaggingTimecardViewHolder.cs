/*
 * Row for one timecard in a geotagging list, split into clock-in and clock-out sections, each with
 * a timestamp, distance, pin button and info image. Four separate callbacks receive the row's
 * adapter position. A tap on a section's body goes to that punch's details callback, and a tap on
 * its pin goes to the pin callback. Positions are read when the tap happens, so they stay right
 * after rows shift.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Geotagging
{
    public class GeotaggingTimecardViewHolder : RecyclerView.ViewHolder
    {
        public RelativeLayout ClockInSection { get; set; }
        public TextView ClockInTimeStamp { get; set; }
        public TextView ClockInDistance { get; set; }
        public ImageButton ClockInPin { get; set; }
        public ImageView ClockInInfoImage { get; set; }

        public RelativeLayout ClockOutSection { get; set; }
        public TextView ClockOutTimeStamp { get; set; }
        public TextView ClockOutDistance { get; set; }
        public ImageButton ClockOutPin { get; set; }
        public ImageView ClockOutInfoImage { get; set; }

        public GeotaggingTimecardViewHolder(View itemView, Action<int> clockInDetailsListener, Action<int> clockInPinListener,
                                            Action<int> clockOutDetailsListener, Action<int> clockOutPinListener) : base(itemView)
        {
            ClockInSection = itemView.FindViewById<RelativeLayout>(Resource.Id.relative_layout_clock_in_details);
            ClockInTimeStamp = itemView.FindViewById<TextView>(Resource.Id.text_clock_in_time_stamp);
            ClockInDistance = itemView.FindViewById<TextView>(Resource.Id.text_clock_in_distance);
            ClockInPin = itemView.FindViewById<ImageButton>(Resource.Id.image_button_clock_in_pin);
            ClockInInfoImage = itemView.FindViewById<ImageView>(Resource.Id.image_view_clock_in_info);

            ClockOutSection = itemView.FindViewById<RelativeLayout>(Resource.Id.relative_layout_clock_out_details);
            ClockOutTimeStamp = itemView.FindViewById<TextView>(Resource.Id.text_clock_out_time_stamp);
            ClockOutDistance = itemView.FindViewById<TextView>(Resource.Id.text_clock_out_distance);
            ClockOutPin = itemView.FindViewById<ImageButton>(Resource.Id.image_button_clock_out_pin);
            ClockOutInfoImage = itemView.FindViewById<ImageView>(Resource.Id.image_view_clock_out_info);

            // Both section layouts act as tap targets for their details callbacks.
            ClockInSection.Clickable = true;
            ClockOutSection.Clickable = true;

            ClockInSection.Click += delegate(object sender, EventArgs e)
            {
                clockInDetailsListener(AdapterPosition);
            };

            // A pin tap goes to its own callback, separate from the clock-in section's details
            // callback.
            ClockInPin.Click += delegate (object sender, EventArgs e)
            {
                clockInPinListener(AdapterPosition);
            };

            ClockOutSection.Click += delegate (object sender, EventArgs e)
            {
                clockOutDetailsListener(AdapterPosition);
            };

            // Mirrors the clock-in pin; each of the four callbacks is bound to exactly one view.
            ClockOutPin.Click += delegate(object sender, EventArgs e)
            {
                clockOutPinListener(AdapterPosition);
            };
        }
    }
}
