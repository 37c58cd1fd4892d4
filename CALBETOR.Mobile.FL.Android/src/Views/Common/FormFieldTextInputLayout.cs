/*
 * TextInputLayout whose baseline comes from its inner edit text, adjusted for that edit text's top
 * padding.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Util;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{
    public class FormFieldTextInputLayout : TextInputLayout
    {
        public FormFieldTextInputLayout(Context context) : this(context, null)
        {
        }

        public FormFieldTextInputLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public FormFieldTextInputLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override int Baseline
        {
            // Example: an edit text baseline of 40 with top padding 12 reports 28. An edit text
            // must be attached before this is read.
            get { return EditText.Baseline - EditText.PaddingTop; }
        }
    }
}
