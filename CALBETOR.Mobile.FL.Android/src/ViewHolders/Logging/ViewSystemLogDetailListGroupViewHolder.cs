/*
 * Keeps the title and toggle image of one log-detail group row, looked up once from the given
 * view. It attaches no handlers, so any tap handling lives elsewhere.
 */
using System.Diagnostics.CodeAnalysis;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Logging
{
    public class ViewSystemLogDetailListGroupViewHolder : Object
    {
        public TextView TitleTextView { get; set; }
        public ImageView ToggleImageView { get; set; }

        public ViewSystemLogDetailListGroupViewHolder(View itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_log_detail_list_title);
            ToggleImageView = itemView.FindViewById<ImageView>(Resource.Id.image_view_log_detail_toggle);
        }
    }
}
