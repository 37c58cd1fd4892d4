/*
 * Caches a group row's title and toggle image. The caller assigns both, since there is no
 * constructor.
 */
using System;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.TimeCard
{
    public class ViewClockInOutListGroupViewHolder : Java.Lang.Object
    {
        public TextView TitleTextView { get; set; }

        public ImageView ToggleImageView { get; set; }
    }
}
