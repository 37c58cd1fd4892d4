/*
 * Keeps the title text view of one menu child row, looked up once from the item view; it handles
 * no taps.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Navigation
{
    public class MenuListChildViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

        public MenuListChildViewHolder(View itemView) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_title_child);          
        }
    }
}
