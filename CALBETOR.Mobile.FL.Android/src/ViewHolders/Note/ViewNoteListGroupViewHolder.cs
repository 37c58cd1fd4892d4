/*
 * Plain holder for one note group row's checkbox, title, hours and toggle image, all assigned by
 * the creator.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Note
{
    internal class ViewNoteListGroupViewHolder : Object
    {
        public CheckBox GroupCheckBox { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView HoursTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
    }
}
