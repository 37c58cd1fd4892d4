// Stand-in for Android.Graphics (PorterDuff, Canvas, Rect, Bitmap, BitmapFactory) of Mono.Android, written from the app's callers.
using System;
using System.IO;

namespace Android.Graphics
{
    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Darken, Lighten, Multiply, Screen, Add, Overlay }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left; public int Top; public int Right; public int Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left; public float Top; public float Right; public float Bottom;
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }

    /// <summary>A bitmap keeps its encoded bytes (when it came from a file or stream) and its size; nothing is decoded or drawn.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        public enum Config { Alpha8, Rgb565, Argb4444, Argb8888 }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string name) { Name = name; }
            public string Name { get; }
            public static readonly CompressFormat Jpeg = new CompressFormat("JPEG");
            public static readonly CompressFormat Png = new CompressFormat("PNG");
        }

        internal Bitmap(int width, int height, byte[] encoded) { Width = width; Height = height; Encoded = encoded; }

        public int Width { get; }
        public int Height { get; }
        public byte[] Encoded { get; }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, null);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.Encoded);
        /// <summary>
        /// Android applies the matrix, so a 90-degree PreRotate swaps width and height; here the
        /// matrix is ignored and the result keeps the given size and the source's encoded bytes.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap(width, height, source.Encoded);

        /// <summary>
        /// Unlike Android, which encodes the pixels in the given format and quality, this writes
        /// the stored bytes unchanged, so a scaled, cropped or PNG-requested copy of a JPEG still
        /// writes the original JPEG, and a bitmap from CreateBitmap(width, height, config) writes
        /// nothing.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var bytes = Encoded ?? new byte[0];
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }

        public void Recycle() { IsRecycled = true; }

        public System.Threading.Tasks.Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) =>
            System.Threading.Tasks.Task.Run(() => Compress(format, quality, stream));
    }

    public class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }
        public bool PreRotate(float degrees) { Rotation += degrees; return true; }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds;
            public int InSampleSize = 1;
            public int OutWidth;
            public int OutHeight;
            public string OutMimeType;
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) return null;
            return DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length, opts);
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null) return null;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var bytes = ms.ToArray();
            return DecodeByteArray(bytes, 0, bytes.Length, opts);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length) => System.Threading.Tasks.Task.Run(() => DecodeByteArray(data, offset, length, null));
        public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options opts) => System.Threading.Tasks.Task.Run(() => DecodeByteArray(data, offset, length, opts));
        public static System.Threading.Tasks.Task<Bitmap> DecodeStreamAsync(Stream stream) => System.Threading.Tasks.Task.Run(() => DecodeStream(stream, null, null));
        public static System.Threading.Tasks.Task<Bitmap> DecodeStreamAsync(Stream stream, Rect outPadding, Options opts) => System.Threading.Tasks.Task.Run(() => DecodeStream(stream, outPadding, opts));

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null || length <= 0) return null;
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            var (w, h, mime) = ImageSize.Read(bytes);
            // As on Android, data that does not decode as an image gives null, and the bounds read -1.
            if (mime == null)
            {
                if (opts != null) { opts.OutWidth = -1; opts.OutHeight = -1; opts.OutMimeType = null; }
                return null;
            }
            // Any sample size divides exactly here: 3 on a 300-pixel width gives 100, where
            // Android rounds 3 down to the power of two 2.
            var sample = Math.Max(1, opts?.InSampleSize ?? 1);
            if (opts != null) { opts.OutWidth = w / sample; opts.OutHeight = h / sample; opts.OutMimeType = mime; }
            if (opts != null && opts.InJustDecodeBounds) return null;
            return new Bitmap(Math.Max(1, w / sample), Math.Max(1, h / sample), bytes);
        }
    }

    /// <summary>Reads the pixel size from PNG/JPEG/GIF/BMP headers (WebP as 1x1); other data reads as no image.</summary>
    static class ImageSize
    {
        public static (int, int, string) Read(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23], "image/png");
            if (b.Length > 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                return (b[6] | b[7] << 8, b[8] | b[9] << 8, "image/gif");
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    var marker = b[i + 1];
                    var len = b[i + 2] << 8 | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6], "image/jpeg");
                    i += 2 + len;
                }
                return (1, 1, "image/jpeg");
            }
            if (b.Length > 26 && b[0] == 'B' && b[1] == 'M')
                return (BitConverter.ToInt32(b, 18), Math.Abs(BitConverter.ToInt32(b, 22)), "image/bmp");
            if (b.Length > 12 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F' && b[8] == 'W' && b[9] == 'E' && b[10] == 'B' && b[11] == 'P')
                return (1, 1, "image/webp");
            return (-1, -1, null);
        }
    }
}
