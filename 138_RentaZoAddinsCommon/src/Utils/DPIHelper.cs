using System.Drawing;
using System;

namespace RentaZo.Addins.Common.Utils
{
    /// <summary>
    /// Helper class to work with DPI.
    /// </summary>
    public class DPIHelper
    {
        /// <summary>
        /// Takes ownership of imageIn and disposes it, so callers must not use the passed image
        /// afterwards. The returned bitmap is new and owned by the caller.
        /// </summary>
        public static Image StretchImageDPI(Image imageIn, int currentDPI)
        {
            // The system scales images proportionality, that's why the smaller is the image resolution, the more probablt that the image will look blurry or stretched.
            var newBitmap = new System.Drawing.Bitmap(ScaleToHDPI(imageIn.Width, currentDPI), ScaleToHDPI(imageIn.Height, currentDPI));
            using (var g = Graphics.FromImage(newBitmap))
            {
                g.DrawImage(imageIn, new Rectangle(0, 0, newBitmap.Width, newBitmap.Height));
            }
            imageIn.Dispose();
            return newBitmap;
        }

        public static int ScaleToHDPI(int sizeToRescale, int currentDPI)
        {
            // Calculate the ratio between the current and assumed default DPI
            double dpiRatio = currentDPI / 96.0;  // 96 DPI is the standard DPI for Windows
            // Rounds to the nearest integer with banker's rounding on .5, e.g. 15 at 120 DPI gives
            // 18.75 and becomes 19.
            return Convert.ToInt32(sizeToRescale * dpiRatio);
        }
    }
}
