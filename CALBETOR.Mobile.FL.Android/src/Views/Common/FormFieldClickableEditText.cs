/*
 * An edit-text form field built on FormFieldEditText; the shorter constructors chain to the
 * three-argument one, which ends by calling SetIsClickable(true).
 */
using Android.Content;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{

    public class FormFieldClickableEditText : FormFieldEditText
    {

        #region Constructors

        public FormFieldClickableEditText(Context context) : this(context, null)
        {
        }

        public FormFieldClickableEditText(Context context, global::Android.Util.IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public FormFieldClickableEditText(Context context, global::Android.Util.IAttributeSet attrs, int defStyle)
          : base(context, attrs, defStyle)
        {
            SetIsClickable(true);
        }

        #endregion

    }
}
