/*
 * Wraps a shape's text frame and exposes only its whole text range, fetched and wrapped anew on
 * every read.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class TextFrameWrapper
    {
        private readonly MsPPT9.Interop.TextFrame textFrame;

        public TextFrameWrapper(MsPPT9.Interop.TextFrame textFrame)
        {
            this.textFrame = textFrame;
        }

        public TextRangeWrapper TextRange
        {
            get { return new TextRangeWrapper(textFrame.TextRange); }
        }
    }
}
