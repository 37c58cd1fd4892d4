/*
 * Tints an ImageView with a colour resource: the resource id is resolved through the context and
 * wrapped as a single-colour ColorStateList for the support library's compat helper.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class ImageViewExtensions
    {
        public static void SetTint(this ImageView image, Context context, int resourceId)
        {
            ImageViewCompat.SetImageTintList(image, ColorStateList.ValueOf(new Color(ContextCompat.GetColor(context, resourceId))));
        }
    }
}
