// Stand-in for Android.Media.ExifInterface of Mono.Android: reads the EXIF orientation (and other short/long tags) of a JPEG.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagImageWidth = "ImageWidth";
        public const string TagImageLength = "ImageLength";

        /// <summary>
        /// Only these three tags are kept, so GetAttributeInt for any other tag returns the default
        /// here, unlike Android.
        /// </summary>
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { [0x0112] = TagOrientation, [0x0100] = TagImageWidth, [0x0101] = TagImageLength };
        readonly Dictionary<string, int> tags = new Dictionary<string, int>();

        public ExifInterface(string filename) { using (var s = File.OpenRead(filename)) Read(s); }

        public ExifInterface(Stream inputStream) { Read(inputStream); }

        public int GetAttributeInt(string tag, int defaultValue) => tags.TryGetValue(tag, out var v) ? v : defaultValue;

        void Read(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var b = ms.ToArray();
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
            int i = 2;
            while (i + 4 < b.Length && b[i] == 0xFF)
            {
                int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
                if (marker == 0xE1 && i + 10 < b.Length && b[i + 4] == 'E' && b[i + 5] == 'x' && b[i + 6] == 'i' && b[i + 7] == 'f')
                {
                    ReadTiff(b, i + 10);
                    return;
                }
                if (marker == 0xDA) return;
                i += 2 + len;
            }
        }

        void ReadTiff(byte[] b, int start)
        {
            if (start + 8 > b.Length) return;
            bool little = b[start] == 'I';
            int U16(int p) => little ? b[p] | b[p + 1] << 8 : b[p] << 8 | b[p + 1];
            int U32(int p) => little ? b[p] | b[p + 1] << 8 | b[p + 2] << 16 | b[p + 3] << 24 : b[p] << 24 | b[p + 1] << 16 | b[p + 2] << 8 | b[p + 3];
            int ifd = start + U32(start + 4);
            if (ifd + 2 > b.Length) return;
            int count = U16(ifd);
            // Only the first IFD is scanned, so tags in the EXIF sub-IFD are not found, unlike
            // Android.
            for (int e = 0; e < count; e++)
            {
                int p = ifd + 2 + e * 12;
                if (p + 12 > b.Length) return;
                int tag = U16(p), type = U16(p + 2);
                if (!names.TryGetValue(tag, out var name)) continue;
                tags[name] = type == 3 ? U16(p + 8) : U32(p + 8);
            }
        }
    }
}
