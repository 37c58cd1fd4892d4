// Stand-in for Android.Content.Res.TypedArray of Mono.Android: the values of a typed array resource (Resources.ObtainTypedArray)
// or of a view's layout attributes for a styleable (Context.ObtainStyledAttributes), read from the app's XML.
using System;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] values;

        internal TypedArray(string[] values) { this.values = values ?? new string[0]; }

        public int Length() => values.Length;
        public bool HasValue(int index) => Raw(index) != null;
        /// <summary>
        /// Recycle does nothing here, so the array stays readable afterwards, unlike Android, which
        /// returns it to a pool and throws on later use.
        /// </summary>
        public void Recycle() { }

        string Raw(int index) => index >= 0 && index < values.Length ? values[index] : null;

        public string GetString(int index)
        {
            var v = Raw(index);
            return v == null ? null : ResourceTable.ResolveText(v);
        }

        public Java.Lang.ICharSequence GetText(int index) { var s = GetString(index); return s == null ? null : new Java.Lang.String(s); }

        public int GetResourceId(int index, int defValue)
        {
            var v = Raw(index);
            return v != null && v.StartsWith("@") ? ResourceTable.ResolveReference(v) : defValue;
        }

        public bool GetBoolean(int index, bool defValue)
        {
            var v = Raw(index);
            if (v == null) return defValue;
            if (v.StartsWith("@")) return Resources.Instance.GetBoolean(ResourceTable.ResolveReference(v));
            return bool.TryParse(v, out var b) ? b : defValue;
        }

        public int GetInt(int index, int defValue)
        {
            var v = Raw(index);
            if (v == null) return defValue;
            if (v.StartsWith("@")) return Resources.Instance.GetInteger(ResourceTable.ResolveReference(v));
            if (v.StartsWith("0x") && int.TryParse(v.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var h)) return h;
            return int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defValue;
        }

        public int GetInteger(int index, int defValue) => GetInt(index, defValue);

        public float GetFloat(int index, float defValue)
        {
            var v = Raw(index);
            return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defValue;
        }

        public float GetDimension(int index, float defValue)
        {
            var v = Raw(index);
            if (v == null) return defValue;
            if (v.StartsWith("@")) return Resources.Instance.GetDimension(ResourceTable.ResolveReference(v));
            try { return ResourceTable.ParseDimension(v, Android.App.AndroidHost.Device.DisplayMetrics.Density); } catch { return defValue; }
        }

        /// <summary>
        /// Math.Round rounds halves to even and can give 0, unlike Android, which adds 0.5 and
        /// gives at least 1 (or -1) pixel for a nonzero dimension.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue) => HasValue(index) ? (int)Math.Round(GetDimension(index, defValue)) : defValue;

        public int GetDimensionPixelOffset(int index, int defValue) => HasValue(index) ? (int)GetDimension(index, defValue) : defValue;

        public Color GetColor(int index, Color defValue)
        {
            var v = Raw(index);
            if (v == null) return defValue;
            if (v.StartsWith("@")) return Resources.Instance.GetColor(ResourceTable.ResolveReference(v));
            try { return Color.ParseColor(v); } catch (ArgumentException) { return defValue; }
        }

        public int GetColor(int index, int defValue) => GetColor(index, new Color(defValue)).ToArgb();

        public Drawable GetDrawable(int index)
        {
            var v = Raw(index);
            if (v == null) return null;
            if (v.StartsWith("@")) return new ResourceDrawable(ResourceTable.ResolveReference(v));
            try { return new ColorDrawable(Color.ParseColor(v)); } catch (ArgumentException) { return null; }
        }
    }
}
