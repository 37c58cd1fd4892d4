/*
 * Caches a weather group row's checkbox, title, hours text and toggle image. The caller assigns
 * every property, since there is no constructor.
 */
using System;
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Weather
{
    public class ViewWeatherListGroupViewHolder : Java.Lang.Object
    {
        public CheckBox GroupCheckBox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView HoursTextView { get; set; }

        public ImageView ToggleImageView { get; set; }
    }
}
