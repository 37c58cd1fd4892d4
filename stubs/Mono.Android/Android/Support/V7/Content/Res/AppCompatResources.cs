// Stand-in for Android.Support.V7.Content.Res.AppCompatResources of the support library binding,
// written from the app's callers: drawables from the app's resources.
using Android.Content;

namespace Android.Support.V7.Content.Res
{
    public static class AppCompatResources
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int resId)
        {
            return context.Resources.GetDrawable(resId);
        }
    }
}
