/*
 * Caches a group row's title text view, which is looked up by id once in the constructor.
 */
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Groups
{
    public class ViewGroupViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

		public ViewGroupViewHolder(View itemView) : base(itemView)
		{
			TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
		}
    }
}
