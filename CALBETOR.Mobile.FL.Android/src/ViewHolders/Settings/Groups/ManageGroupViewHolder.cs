/*
 * Wraps a swipeable group row. It finds the title, count, foreground and background views by id
 * and reports taps on the row with the row's current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.ViewHolders.AbstractViewHolders;
using Object = System.Object;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups
{
    public class ManageGroupViewHolder : RecyclerView.ViewHolder, ISwipeableViewHolder
    {
        public TextView TitleTextView { get; set; }

        public TextView CountTextView { get; set; }

        public View ForegroundView { get; set; }

        public View BackgroundView { get; set; }

        /// <summary>
        /// Not set in this class; the code that binds the row must assign it.
        /// </summary>
        public Boolean IsAdminMade { get; set; }

        public ManageGroupViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            CountTextView = itemView.FindViewById<TextView>(Resource.Id.countTextView);
            ForegroundView = itemView.FindViewById<View>(Resource.Id.foregroundView);
            BackgroundView = itemView.FindViewById<View>(Resource.Id.backgroundView);

            // For a row that has just been removed, AdapterPosition can be RecyclerView.NoPosition
            // (-1), and the listener receives that value unchanged.
            itemView.Click += (object sender, EventArgs args) => { listener(AdapterPosition); };
        }
    }
}
