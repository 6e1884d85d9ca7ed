using System.Windows;

namespace RentaZo.Controls
{
    /// <summary>
    ///     Helper class for measuring and calculating the current DPI ratio.
    /// </summary>
    public static class DPIHelper
    {
        /// <summary>
        ///     Determines the current DPI.
        /// </summary>
        /// <returns>Current DPI value.</returns>
        public static int GetCurrentDPI()
        {
            // DpiX is not public on SystemParameters, so it is read by reflection as a static
            // non-public property.
            var propInfo = typeof(SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            return (int)(propInfo.GetValue(null, null));
        }

        /// <summary>
        /// Determines the ratio between current and base DPI (=96)
        /// </summary>
        /// <returns>DPI ratio</returns>
        public static double GetDPIScaleRatio()
        {
            // 96 DPI is the 1.0 baseline; for example, 144 DPI gives a ratio of 1.5.
            return GetCurrentDPI() / 96.0;
        }

        /// <summary>
        ///     Converts a base DPI value to the current HDPI value.
        /// </summary>
        public static int ScaleToHDPI(int x)
        {
            // The cast truncates: at ratio 1.5, a value of 15 gives 22, not 23.
            return (int)(x * GetDPIScaleRatio());
        }

        /// <summary>
        ///     Converts an HDPI value back to the base DPI value.
        /// </summary>
        public static int ScaleFromHDPI(int x)
        {
            // Also truncates: at ratio 1.5, 22 gives 14. A round trip can lose a pixel.
            return (int)(x / GetDPIScaleRatio());
        }
    }
}
