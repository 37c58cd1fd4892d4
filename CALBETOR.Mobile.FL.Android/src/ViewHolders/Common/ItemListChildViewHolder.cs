/*
 * Caches a child row's title view in a Java object, usable as a tag.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Common
{
    public class ItemListChildViewHolder : Java.Lang.Object
    {
        public TextView TitleTextView { get; set; }
    }
}
