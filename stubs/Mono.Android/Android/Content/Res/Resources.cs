// Stand-in for Android.Content.Res.Resources / Configuration / ColorStateList of Mono.Android, reading the app's Resources/values.
using System;
using System.Globalization;
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        /// <summary>The app's resources (and the framework's), as a context's Resources gives them.</summary>
        public static readonly Resources Instance = new Resources();
        static readonly Resources system = new Resources { systemOnly = true };
        /// <summary>As on Android: the framework's resources only; an app resource id throws NotFoundException.</summary>
        public static Resources System => system;

        bool systemOnly;

        int Check(int id)
        {
            if (systemOnly && !(ResourceTable.TryGetName(id, out _, out var name) && name.StartsWith("android:")))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return id;
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// ResolveAttribute always returns false and leaves outValue untouched in this stub,
            /// unlike Android, which fills outValue from the theme and returns true when the
            /// attribute is found.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) { return false; }
        }

        public Theme NewTheme() => new Theme();

        public virtual DisplayMetrics DisplayMetrics => Android.App.AndroidHost.Device.DisplayMetrics;
        public virtual Configuration Configuration => Android.App.AndroidHost.Device.Configuration;

        public virtual string GetString(int id) => ResourceTable.GetString(Check(id));

        public virtual string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            // The arguments are formatted with JavaFormat under the invariant culture, while
            // Android's getString(id, args) formats with the locale of the current configuration.
            var format = ResourceTable.GetString(Check(id));
            return JavaFormat(format, formatArgs);
        }

        public virtual string[] GetStringArray(int id) => ResourceTable.GetStringArray(Check(id));

        public virtual TypedArray ObtainTypedArray(int id) => new TypedArray(ResourceTable.GetRawArray(Check(id)));

        /// <summary>The values a layout element gives to the attributes of a styleable (app namespace by name, android:NAME in the android namespace).</summary>
        internal static TypedArray StyledAttributes(Android.Util.IAttributeSet set, int[] attrs)
        {
            var values = new string[attrs?.Length ?? 0];
            for (int i = 0; i < values.Length; i++)
            {
                if (set == null || !ResourceTable.TryGetName(attrs[i], out _, out var name)) continue;
                if (name.StartsWith("android:")) { values[i] = set.GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, name.Substring(8)); continue; }
                for (int a = 0; a < set.AttributeCount; a++)
                {
                    if (set.GetAttributeName(a) != name) continue;
                    if (set is Android.Views.XmlAttributeSet x && x.NamespaceOf(a) == ResourceTable.AndroidNs.NamespaceName) continue;
                    values[i] = set.GetAttributeValue(a);
                    break;
                }
            }
            return new TypedArray(values);
        }

        public virtual int[] GetIntArray(int id) => Array.ConvertAll(ResourceTable.GetStringArray(Check(id)), s => int.Parse(s, CultureInfo.InvariantCulture));

        public virtual Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));

        public virtual Color GetColor(int id) => Color.ParseColor(ResourceTable.GetColorText(Check(id)));

        public virtual Color GetColor(int id, Theme theme) => GetColor(id);

        /// <summary>
        /// This stub wraps the single color from GetColor, so every state gives the same color,
        /// unlike Android, which parses a color state list XML resource into its per-state colors.
        /// </summary>
        public virtual ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));

        public virtual ColorStateList GetColorStateList(int id, Theme theme) => GetColorStateList(id);

        public virtual float GetDimension(int id) => ResourceTable.ParseDimension(ResourceTable.GetDimensionText(Check(id)), DisplayMetrics.Density);

        /// <summary>
        /// Math.Round rounds halves to even and lets small values become 0, unlike Android, which
        /// adds 0.5 and truncates, and which gives at least 1 (or -1) pixel for any nonzero
        /// dimension.
        /// </summary>
        public virtual int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

        public virtual int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public virtual int GetInteger(int id) => int.Parse(ResourceTable.GetIntegerText(Check(id)), CultureInfo.InvariantCulture);

        public virtual bool GetBoolean(int id) => bool.Parse(ResourceTable.GetBoolText(Check(id)));

        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ResourceDrawable(Check(id));

        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        /// <summary>Formats like java.lang.String.format: %s, %d, %1$s, %.2f, %%, %n.</summary>
        public static string JavaFormat(string format, object[] args)
        {
            if (args == null || args.Length == 0) return format;
            var sb = new global::System.Text.StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                var c = format[i];
                if (c != '%' || i + 1 >= format.Length) { sb.Append(c); continue; }
                int j = i + 1;
                if (format[j] == '%') { sb.Append('%'); i = j; continue; }
                if (format[j] == 'n') { sb.Append('\n'); i = j; continue; }
                int argIndex = -1;
                int k = j;
                while (k < format.Length && char.IsDigit(format[k])) k++;
                if (k < format.Length && format[k] == '$' && k > j) { argIndex = int.Parse(format.Substring(j, k - j)) - 1; j = k + 1; }
                int specStart = j;
                while (j < format.Length && "-#+ 0,(.0123456789".IndexOf(format[j]) >= 0) j++;
                if (j >= format.Length) { sb.Append(format, i, format.Length - i); break; }
                var spec = format.Substring(specStart, j - specStart);
                var conv = format[j];
                var arg = argIndex >= 0 ? (argIndex < args.Length ? args[argIndex] : null) : (next < args.Length ? args[next++] : null);
                object value = arg is Java.Lang.Integer ji ? ji.IntValue() : arg is Java.Lang.Long jl ? jl.LongValue() : arg is Java.Lang.Double jd ? jd.DoubleValue() : arg is Java.Lang.Boolean jb ? jb.BooleanValue() : arg;
                string text;
                switch (char.ToLowerInvariant(conv))
                {
                    case 'd': text = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(spec.Contains(",") ? "N0" : "D", CultureInfo.InvariantCulture); break;
                    case 'f':
                        var dot = spec.IndexOf('.');
                        var digits = dot >= 0 ? int.Parse(spec.Substring(dot + 1)) : 6;
                        text = Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString((spec.Contains(",") ? "N" : "F") + digits, CultureInfo.InvariantCulture); break;
                    default: text = value is bool b ? (b ? "true" : "false") : value?.ToString() ?? "null"; break;
                }
                if (char.IsUpper(conv)) text = text.ToUpperInvariant();
                var widthText = spec.TrimStart('-', '0', ',').Split('.')[0];
                if (int.TryParse(widthText, out var width) && text.Length < width)
                    text = spec.StartsWith("-") ? text.PadRight(width) : text.PadLeft(width, spec.StartsWith("0") ? '0' : ' ');
                sb.Append(text);
                i = j;
            }
            return sb.ToString();
        }
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
        /// <summary>
        /// This stub takes the last color, unlike Android, whose default is the color of the first
        /// entry with an empty state set, or else the first color.
        /// </summary>
        public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;
        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }
}
