/*
 * Wraps a color format and exposes its RGB value read-only, as the int the interop object returns.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class ColorFormatWrapper
    {
        private readonly MsPPT9.Interop.ColorFormat colorFormat;

        public ColorFormatWrapper(MsPPT9.Interop.ColorFormat colorFormat)
        {
            this.colorFormat = colorFormat;
        }

        public int RGB
        {
            get { return colorFormat.RGB; }
        }
    }
}
