/*
 * Caches a group row's title and expand toggle image in a Java object.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Common
{
    public class MultiItemListGroupViewHolder : Java.Lang.Object
    {
        public TextView TitleTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
