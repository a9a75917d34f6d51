/*
 * Downloads the bytes at a URL through MyWebClient and decodes them into an Android Bitmap, then
 * works out the size at which that bitmap fills the display width. GetImageBitmapFromUrl runs
 * loadImage on a thread-pool thread so callers can await it off the UI thread. metricsImage then
 * takes that bitmap, possibly null, together with the display metrics. Failures never surface as
 * exceptions: a failed download or decode yields null, and a null bitmap or any error yields a 0
 * by 0 size.
 */
using Android.Graphics;
using Android.Util;
using Java.Security;
using System;
using System.Threading.Tasks;

namespace DormeVel.Droid
{
    public class ImageFromUrl
    {
        public ImageFromUrl() { }

        public Task<Bitmap> GetImageBitmapFromUrl(string url) { return Task.Run(() => { return loadImage(url); }); }

        public Bitmap loadImage(string url)
        {
            Bitmap imageBitmap = null;
            using (MyWebClient webClient = new MyWebClient())
            {
                // Any exception from the download or the decode is swallowed, so null is the only
                // failure signal.
                try
                {
                    var imageBytes = webClient.DownloadData(url);
                    // A null or empty payload skips decoding and leaves the result null.
                    if (imageBytes != null && imageBytes.Length >
   0)
                    {
                        imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
                catch (Exception)
                {
                }
            }

            return imageBitmap;
        }


        public Dimensiones metricsImage(DisplayMetrics metrics, Bitmap imageBitmap)
        {
            Dimensiones dimensions = new Dimensiones();
            dimensions.finalWidth = 0;
            dimensions.finalHeight = 0;

            try
            {
                if (imageBitmap == null)
                {
                    dimensions.finalWidth = 0;
                    dimensions.finalHeight = 0;
                    return dimensions;
                }

                int finalWidth = 0, finalHeight = 0;

                int widthBitmap = imageBitmap.Width;
                int heightBitmap = imageBitmap.Height;

                int widthDevice = metrics.WidthPixels;
                int heightDevice = metrics.HeightPixels;

                double ratio = 0;
                // This is the scale factor that makes the bitmap exactly as wide as the display.
                // For a display 1080 wide, a 540x300 bitmap gives ratio 2.0 and a 1080x600 result,
                // and a 2160x1000 bitmap gives 0.5 and 1080x500.
                ratio = (double)widthDevice / (double)widthBitmap;

                // Both unequal-width branches apply the same ratio, so enlarging and shrinking
                // behave alike. Only equal widths skip the multiply and keep the original size.
                if (widthBitmap > widthDevice)
                {
                    finalWidth = (int)Math.Round((widthBitmap * ratio), 0);
                    finalHeight = (int)Math.Round((heightBitmap * ratio), 0);
                }
                else if (widthBitmap < widthDevice)
                {
                    finalWidth = (int)Math.Round((widthBitmap * ratio), 0);
                    finalHeight = (int)Math.Round((heightBitmap * ratio), 0);
                }
                else
                {
                    finalWidth = widthBitmap;
                    finalHeight = heightBitmap;
                }

                dimensions.finalWidth = finalWidth;
                dimensions.finalHeight = finalHeight;
            }
            catch (Exception)
            {
                dimensions.finalWidth = 0;
                dimensions.finalHeight = 0;
            }

            return dimensions;
        }
        /// <summary>
        /// Result holder for metricsImage; both values are in pixels.
        /// </summary>
        public class Dimensiones
        {
            public int finalWidth { get; set; }
            public int finalHeight { get; set; }
        }
    }
}
