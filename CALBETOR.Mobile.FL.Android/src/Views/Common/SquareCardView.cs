/*
 * CardView measured as a square, with its height following its width.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;

namespace CALBETOR.Mobile.FL.Android.Views.Common
{
    public class SquareCardView : CardView
    {
        public SquareCardView(Context context) : this(context, null)
        {
        }

        public SquareCardView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public SquareCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Passing the width spec as the height spec makes the height resolve like the width,
            // so an exact 200 px width also gives a 200 px height; the parent's height spec is
            // ignored.
            base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
        }
    }
}
