/*
 * Holds the five widgets of one weather list child row. Deriving from Java.Lang.Object lets an
 * instance be handed to Android APIs that take a Java object, such as a view's Tag.
 */
using Android.Widget;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Weather
{
    /// <summary>
    /// Holds data for the weather list child.
    /// </summary>
    public class ViewWeatherListChildViewHolder : Object
    {
        #region Members

        public CheckBox ChildCheckbox { get; set; }

        public TextView TitleTextView { get; set; }

        public TextView DetailTextView { get; set; }

        public TextView DescriptionTextView { get; set; }

        public ImageButton DeleteImageButton { get; set; }

        #endregion
    }
}
