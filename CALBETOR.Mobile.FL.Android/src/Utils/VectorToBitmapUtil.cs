/*
 * Renders a vector drawable resource into an ARGB bitmap at its intrinsic size and wraps it as a
 * map marker icon descriptor. The drawable is loaded through the application context.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps.Model;
using Android.Support.V7.Content.Res;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public static class VectorToBitmapUtil
    {
        public static BitmapDescriptor BitmapDescriptorFromVector(Context context, int vectorResId)
        {
            using (Drawable background = AppCompatResources.GetDrawable(Application.Context, vectorResId))
            {
                // Bounds must be set before Draw, or the drawable paints into an empty area.
                background.SetBounds(0, 0, background.IntrinsicWidth, background.IntrinsicHeight);
                Bitmap bitmap = Bitmap.CreateBitmap(background.IntrinsicWidth, background.IntrinsicHeight, Bitmap.Config.Argb8888);
                var canvas = new Canvas(bitmap);
                background.Draw(canvas);
                return BitmapDescriptorFactory.FromBitmap(bitmap);
            }
        }
    }
}
