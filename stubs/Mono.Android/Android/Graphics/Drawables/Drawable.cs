// Stand-in for Android.Graphics.Drawables of Mono.Android: drawables are ids and colours only, nothing is drawn.
using System;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int Alpha { get; set; } = 255;
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
        public virtual void SetTint(int tintColor) { ColorFilter = new Color(tintColor); }
        public Color? ColorFilter { get; private set; }
        public virtual void ClearColorFilter() { ColorFilter = null; }
        public virtual Drawable Mutate() => this;
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public virtual void SetBounds(int left, int top, int right, int bottom) { }
        /// <summary>
        /// Draw paints nothing here, unlike Android.
        /// </summary>
        public virtual void Draw(Canvas canvas) { }
    }

    /// <summary>A drawable known by its resource id.</summary>
    public class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
        /// <summary>An icon's size: 24dp on the device's screen.</summary>
        public override int IntrinsicWidth => (int)(24 * Android.App.AndroidHost.Device.DisplayMetrics.Density);
        public override int IntrinsicHeight => IntrinsicWidth;
        public override string ToString() => Android.Content.Res.ResourceTable.EntryName(ResourceId);
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources argument is ignored, and the intrinsic size stays -1, where Android's
        /// BitmapDrawable reports the bitmap's size.
        /// </summary>
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
