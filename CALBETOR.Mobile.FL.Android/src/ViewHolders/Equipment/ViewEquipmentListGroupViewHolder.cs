/*
 * Plain holder for one equipment group row's checkbox, title, hours and toggle image; the creator
 * assigns every property.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Equipment
{
    public class ViewEquipmentListGroupViewHolder : Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView HoursTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
