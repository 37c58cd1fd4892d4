/*
 * Caches a group row's checkbox, title, hours text and toggle image. The caller assigns every
 * property, since there is no constructor.
 */
using System;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewTimeCardListGroupViewHolder : Java.Lang.Object
    {
        public CheckBox GroupCheckBox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView HoursTextView { get; set; }

        public ImageView ToggleImageView { get; set; }
    }
}
