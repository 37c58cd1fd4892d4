/*
 * Plain holder for one material child row's checkbox, labels and delete button; the creator
 * assigns every property.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Material
{
    public class ViewMaterialListChildViewHolder : Object
    {
        public CheckBox ChildCheckbox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView DetailTextView { get; set; }
        public TextView HoursTextView { get; set; }
        public ImageButton DeleteImageButton { get; set; }
    }
}
