/*
 * Plain holder for one material group row's checkbox, title, hours and toggle image, all assigned
 * by the creator.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Material
{
    public class ViewMaterialListGroupViewHolder : Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView HoursTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
