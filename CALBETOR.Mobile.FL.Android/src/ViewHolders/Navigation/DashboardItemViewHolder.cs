/*
 * Dashboard tile with a title, badge label, icon, and separate background and foreground cards.
 * Only a tap on the foreground card is reported, passing the tile's adapter position read at tap
 * time.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Navigation
{
    public class DashboardItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }
        public TextView BadgeTextView { get; set; }
        public ImageView IconImageView { get; set; }
        public CardView BackgroundCardView { get; set; }
        public CardView ForegroundCardView { get; set; }

        public DashboardItemViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_title);
            BadgeTextView = itemView.FindViewById<TextView>(Resource.Id.text_badge);
            IconImageView = itemView.FindViewById<ImageView>(Resource.Id.image_view_dashboard_icon);
            BackgroundCardView = itemView.FindViewById<CardView>(Resource.Id.card_view_dashboard_item_card_background);
            ForegroundCardView = itemView.FindViewById<CardView>(Resource.Id.card_view_dashboard_item_card_foreground);
            // A tap on the background card alone reports nothing; the position can be -1 if the
            // tile is unbound.
            ForegroundCardView.Click += delegate
            {
                listener(AdapterPosition);
            };
        }
    }
}
