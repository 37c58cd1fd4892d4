/*
 * Caches a settings row's title text view, which is looked up by id once when the holder is
 * created, so binding can set text without searching again.
 */
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Settings.Common
{
    public class SettingsViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

        public SettingsViewHolder(View itemView) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
        }
    }
}
