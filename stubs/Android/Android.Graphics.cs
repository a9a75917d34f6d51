// Stands in for Android.Graphics and Android.Graphics.Drawables of Mono.Android: colours, bitmaps
// (their size read from the image's header) and drawables.
using System;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }

        public static implicit operator int(Color c) { return c.argb; }

        public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
        public static Color DarkGray { get { return new Color(unchecked((int)0xFF444444)); } }
        public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
        public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }

        // "#RRGGBB" or "#AARRGGBB".
        public static Color ParseColor(string colorString)
        {
            // Only the hex forms are read here; Android also takes colour names such as "red" or
            // "gray", which throw in this stub.
            if (colorString != null && colorString.StartsWith("#")
                && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return new Color(unchecked((int)(colorString.Length == 7 ? 0xFF000000 | v : v)));
            throw new ArgumentException("Unknown color: " + colorString);
        }

        public override string ToString() { return "#" + argb.ToString("X8"); }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Multiply = 13 }
    }

    public class Paint : Java.Lang.Object { }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Only the requested size is carried over; this stub's bitmaps hold no pixels, so nothing
        /// is scaled or filtered.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) { return new Bitmap(dstWidth, dstHeight); }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        // PNG, GIF and JPEG are known by their headers; anything else decodes to null.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            int w = 0, h = 0;
            Func<int, int> be16 = i => (data[offset + i] << 8) | data[offset + i + 1];
            if (length >= 24 && data[offset] == 0x89 && data[offset + 1] == 'P' && data[offset + 2] == 'N' && data[offset + 3] == 'G')
            {
                w = (be16(16) << 16) | be16(18);
                h = (be16(20) << 16) | be16(22);
            }
            else if (length >= 10 && data[offset] == 'G' && data[offset + 1] == 'I' && data[offset + 2] == 'F')
            {
                w = data[offset + 6] | (data[offset + 7] << 8);
                h = data[offset + 8] | (data[offset + 9] << 8);
            }
            else if (length >= 4 && data[offset] == 0xFF && data[offset + 1] == 0xD8)
            {
                for (int i = 2; i + 9 < length && data[offset + i] == 0xFF; i += 2 + be16(i + 2))
                {
                    byte marker = data[offset + i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = be16(i + 5);
                        w = be16(i + 7);
                        break;
                    }
                }
            }
            return w > 0 && h > 0 ? new Bitmap(w, h) : null;
        }

        // The drawable's file, from the device; with InJustDecodeBounds only its size is told.
        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            var data = new System.IO.MemoryStream();
            using (System.IO.Stream s = Android.Runtime.Host.Current.OpenDrawable(id)) s.CopyTo(data);
            Bitmap b = DecodeByteArray(data.GetBuffer(), 0, (int)data.Length);
            if (opts == null) return b;
            opts.OutWidth = b?.Width ?? -1;
            opts.OutHeight = b?.Height ?? -1;
            if (opts.InJustDecodeBounds) return null;
            // InSampleSize divides the size as given and no density scaling is done, while Android
            // rounds the sample size down to a power of two (3 acts as 2) and scales resources to
            // the screen density.
            return b != null && opts.InSampleSize > 1 ? new Bitmap(b.Width / opts.InSampleSize, b.Height / opts.InSampleSize) : b;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
        public int[] Bounds { get; private set; } = new int[4];
        public Color ColorFilter { get; private set; }
        public virtual int IntrinsicHeight { get { return -1; } }
        public virtual int IntrinsicWidth { get { return -1; } }

        public void SetBounds(int left, int top, int right, int bottom) { Bounds = new[] { left, top, right, bottom }; }
        /// <summary>
        /// The mode is ignored and only the colour is kept.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
    }
}
