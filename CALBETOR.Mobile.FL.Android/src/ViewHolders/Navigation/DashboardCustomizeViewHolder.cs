/*
 * Holds the title and foreground card of the dashboard's customize entry. A tap on the card calls
 * the listener without arguments, since this row passes no position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Navigation
{
    public class DashboardCustomizeViewHolder : RecyclerView.ViewHolder
    {
        public CardView ForegroundCardView { get; set; }
        public TextView TitleTextView { get; set; }

        public DashboardCustomizeViewHolder(View itemView, Action listener) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_dashboard_customize_title);
            ForegroundCardView = itemView.FindViewById<CardView>(Resource.Id.card_view_dashboard_customize_card_foreground);
            // Only the foreground card responds to taps, not the rest of the item view.
            ForegroundCardView.Click += delegate
            {
		        listener();
            };
        }
    }
}
