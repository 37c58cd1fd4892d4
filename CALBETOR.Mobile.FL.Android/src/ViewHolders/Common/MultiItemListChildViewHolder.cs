/*
 * Caches a child row's title and selection checkbox in a Java object.
 */
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Common
{
    public class MultiItemListChildViewHolder : Java.Lang.Object
    {
        public TextView TitleTextView { get; set; }
        public CheckBox IsSelectedCheckBox { get; set; }
    }
}
