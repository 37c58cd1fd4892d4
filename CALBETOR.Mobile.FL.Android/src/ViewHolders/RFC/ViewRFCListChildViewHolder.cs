/*
 * Caches one child row's checkbox, three text views and delete button. The caller assigns every
 * property, and the Java.Lang.Object base lets Android APIs hold the instance.
 */
using Android.Widget;
using System;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.RFC
{
    public class ViewRFCListChildViewHolder : Java.Lang.Object
    {
        public CheckBox ChildCheckbox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView DetailTextView { get; set; }

        public TextView DescriptionTextView { get; set; }

        public ImageButton DeleteImageButton { get; set; }
    }
}
