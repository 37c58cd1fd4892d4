/*
 * Binds a release-notes row by finding its text view once, and reports each tap on the whole row
 * to the listener with the row's current adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.About
{
    class ReleaseNotesViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

        public ReleaseNotesViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            // The property named TitleTextView is looked up under the bodyTextView id.
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.bodyTextView);

            itemView.Click += (object sender, EventArgs args) => { listener(AdapterPosition); };
        }
    }
}
