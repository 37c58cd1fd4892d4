// Stand-in for Android.Graphics.Color and small graphics types of Mono.Android, written from the app's callers.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly uint argb;
        public Color(int argb) { this.argb = unchecked((uint)argb); }
        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }
        public Color(byte r, byte g, byte b, byte a) { argb = (uint)(a << 24 | r << 16 | g << 8 | b); }
        public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b) { }
        public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a) { }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => unchecked((int)argb);

        public static Color ParseColor(string colorString)
        {
            var s = colorString?.Trim() ?? throw new ArgumentException("Unknown color");
            if (s.StartsWith("#"))
            {
                var hex = s.Substring(1);
                // Unlike Android, which accepts only #RRGGBB and #AARRGGBB, this also expands #RGB
                // and #ARGB by doubling each digit: "#F0A" becomes "FFFF00AA".
                if (hex.Length == 3) hex = "FF" + string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
                else if (hex.Length == 4) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2], hex[3], hex[3]);
                else if (hex.Length == 6) hex = "FF" + hex;
                if (hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
                    return new Color(unchecked((int)v));
            }
            // Only these names are known here; other names Android's parser accepts, such as cyan
            // or magenta, throw in this stub.
            switch (s.ToLowerInvariant())
            {
                case "black": return Black;
                case "white": return White;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "gray": case "grey": return Gray;
                case "yellow": return Yellow;
                case "transparent": return Transparent;
            }
            throw new ArgumentException("Unknown color");
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Transparent => new Color(0);

        public static implicit operator int(Color c) => c.ToArgb();
        public bool Equals(Color other) => other.argb == argb;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => (int)argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override string ToString() => "#" + argb.ToString("X8");
    }
}
