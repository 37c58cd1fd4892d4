/*
 * Plain holder for one quantity-complete group row's checkbox, title, hours and toggle image,
 * assigned by its creator.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.QuantityComplete
{
    public class ViewQuantityCompleteListGroupViewHolder : Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView HoursTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
