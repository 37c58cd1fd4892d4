/*
 * RecyclerView holder for an empty-state row, exposing the message text view from the inflated
 * layout.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Common
{
    public class EmptyViewHolder : RecyclerView.ViewHolder
    {
        public TextView MessageTextView { get; set; }

        public EmptyViewHolder(View itemView) : base(itemView)
        {
            MessageTextView = itemView.FindViewById<TextView>(Resource.Id.txtMessage);
        }
    }
}
