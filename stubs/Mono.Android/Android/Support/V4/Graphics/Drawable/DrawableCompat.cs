// Stand-in for Android.Support.V4.Graphics.Drawable.DrawableCompat of the support library binding,
// written from the app's callers: tints the drawable (which keeps the tint; nothing is drawn).
namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint)
        {
            drawable.SetTint(tint);
        }

        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }
    }
}
