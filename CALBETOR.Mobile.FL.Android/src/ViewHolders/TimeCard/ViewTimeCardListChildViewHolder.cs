/*
 * Caches a child row's checkbox, title, detail and hours text and delete button. The caller
 * assigns each property, and the Java.Lang.Object base lets Android APIs hold it.
 */
using Android.Widget;
using System;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewTimeCardListChildViewHolder : Java.Lang.Object
    {
        public CheckBox ChildCheckbox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView DetailTextView { get; set; }

        public TextView HoursTextView { get; set; }

        public ImageButton DeleteImageButton { get; set; }
    }
}
