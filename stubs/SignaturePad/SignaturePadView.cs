// Stand-in for Xamarin.Controls.SignaturePadView (the SignaturePad library's Android view), written
// from the app's callers. The pad keeps the strokes drawn on it (the host draws with AddStroke, as
// a finger would), raises StrokeCompleted and Cleared, and renders its strokes into a real PNG image.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using PointF = System.Drawing.PointF;

namespace Xamarin.Controls
{
    public enum SignatureImageFormat
    {
        Png,
        Jpeg,
    }

    public class SignaturePadView : RelativeLayout
    {
        private readonly List<PointF[]> _strokes = new List<PointF[]>();

        public SignaturePadView(Context context) : base(context)
        {
        }

        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SignaturePadView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public event EventHandler StrokeCompleted;

        public event EventHandler Cleared;

        /// <summary>Stroke colour as ARGB; black unless set.</summary>
        public int StrokeColor { get; set; } = unchecked((int)0xFF000000);

        public float StrokeWidth { get; set; } = 2f;

        public PointF[][] Strokes => _strokes.Select(s => s.ToArray()).ToArray();

        public bool IsBlank => _strokes.Count == 0;

        public void LoadStrokes(PointF[][] loadedStrokes)
        {
            _strokes.Clear();
            if (loadedStrokes != null)
            {
                _strokes.AddRange(loadedStrokes.Where(s => s != null && s.Length > 0).Select(s => s.ToArray()));
            }
        }

        public void Clear()
        {
            _strokes.Clear();
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Host-facing: a finger drawing one stroke through these points on the pad.
        /// </summary>
        public void AddStroke(IEnumerable<PointF> points)
        {
            var stroke = points?.ToArray() ?? Array.Empty<PointF>();
            if (stroke.Length == 0)
            {
                return;
            }

            _strokes.Add(stroke);
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            // Jpeg throws here, though the SignaturePad library also writes JPEG images.
            if (format != SignatureImageFormat.Png)
            {
                throw new NotSupportedException("The signature pad stand-in writes PNG images only.");
            }

            return Task.Run<Stream>(() => new MemoryStream(RenderPng(shouldCrop)));
        }

        private byte[] RenderPng(bool shouldCrop)
        {
            var half = Math.Max(1f, StrokeWidth) / 2f;
            var points = _strokes.SelectMany(s => s).ToList();

            // Cropped: just the strokes' bounds; otherwise the whole pad (or the strokes from the
            // origin when the pad has not been laid out).
            float left = 0, top = 0, right, bottom;
            if (points.Count == 0)
            {
                right = Math.Max(1, Width);
                bottom = Math.Max(1, Height);
            }
            else if (shouldCrop)
            {
                left = points.Min(p => p.X) - half;
                top = points.Min(p => p.Y) - half;
                right = points.Max(p => p.X) + half;
                bottom = points.Max(p => p.Y) + half;
            }
            else
            {
                right = Math.Max(Width, points.Max(p => p.X) + half);
                bottom = Math.Max(Height, points.Max(p => p.Y) + half);
            }

            var width = Math.Max(1, (int)Math.Ceiling(right - left));
            var height = Math.Max(1, (int)Math.Ceiling(bottom - top));
            var pixels = new uint[width * height];
            var argb = unchecked((uint)StrokeColor);

            void Dot(float x, float y)
            {
                for (var py = (int)Math.Floor(y - half); py <= (int)Math.Ceiling(y + half); py++)
                {
                    for (var px = (int)Math.Floor(x - half); px <= (int)Math.Ceiling(x + half); px++)
                    {
                        if (px >= 0 && py >= 0 && px < width && py < height
                            && (px - x) * (px - x) + (py - y) * (py - y) <= half * half + 0.25f)
                        {
                            pixels[py * width + px] = argb;
                        }
                    }
                }
            }

            // Points are joined by straight runs of round dots, without the curve smoothing the
            // SignaturePad library applies to strokes.
            foreach (var stroke in _strokes)
            {
                for (var i = 0; i < stroke.Length; i++)
                {
                    var from = i == 0 ? stroke[0] : stroke[i - 1];
                    var to = stroke[i];
                    var steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y))));
                    for (var s = 0; s <= steps; s++)
                    {
                        Dot(from.X + (to.X - from.X) * s / steps - left, from.Y + (to.Y - from.Y) * s / steps - top);
                    }
                }
            }

            return PngWriter.Write(width, height, pixels);
        }

        /// <summary>
        /// Writes 8-bit RGBA PNG files.
        /// </summary>
        private static class PngWriter
        {
            private static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
            {
                var c = (uint)n;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }

                return c;
            }).ToArray();

            public static byte[] Write(int width, int height, uint[] argbPixels)
            {
                using (var output = new MemoryStream())
                {
                    output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

                    var header = new byte[13];
                    WriteBigEndian(header, 0, (uint)width);
                    WriteBigEndian(header, 4, (uint)height);
                    header[8] = 8;  // bit depth
                    header[9] = 6;  // colour type RGBA
                    WriteChunk(output, "IHDR", header);

                    using (var raw = new MemoryStream())
                    {
                        using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true))
                        {
                            var row = new byte[1 + width * 4];
                            for (var y = 0; y < height; y++)
                            {
                                row[0] = 0; // no filter
                                for (var x = 0; x < width; x++)
                                {
                                    var p = argbPixels[y * width + x];
                                    row[1 + x * 4] = (byte)(p >> 16);
                                    row[2 + x * 4] = (byte)(p >> 8);
                                    row[3 + x * 4] = (byte)p;
                                    row[4 + x * 4] = (byte)(p >> 24);
                                }

                                zlib.Write(row, 0, row.Length);
                            }
                        }

                        WriteChunk(output, "IDAT", raw.ToArray());
                    }

                    WriteChunk(output, "IEND", Array.Empty<byte>());
                    return output.ToArray();
                }
            }

            private static void WriteChunk(Stream output, string type, byte[] data)
            {
                var length = new byte[4];
                WriteBigEndian(length, 0, (uint)data.Length);
                output.Write(length, 0, 4);

                var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
                output.Write(typeBytes, 0, 4);
                output.Write(data, 0, data.Length);

                var crc = 0xFFFFFFFFu;
                foreach (var b in typeBytes.Concat(data))
                {
                    crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
                }

                var crcBytes = new byte[4];
                WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
                output.Write(crcBytes, 0, 4);
            }

            private static void WriteBigEndian(byte[] buffer, int offset, uint value)
            {
                buffer[offset] = (byte)(value >> 24);
                buffer[offset + 1] = (byte)(value >> 16);
                buffer[offset + 2] = (byte)(value >> 8);
                buffer[offset + 3] = (byte)value;
            }
        }
    }
}
