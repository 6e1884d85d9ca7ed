/*
 * Wraps the font of a text range and passes reads and writes through to the COM font. Tri-state
 * properties go through ToWrapper and ToOriginal, which cast by number, so whatever number the
 * font reports, msoTriStateMixed (-2) included, comes back as the matching wrapper member. Size,
 * Subscript and Superscript are read-only here, and Color returns a new ColorFormatWrapper each
 * time.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class FontWrapper
    {
        private readonly MsPPT9.Interop.Font font;

        public FontWrapper(MsPPT9.Interop.Font font)
        {
            this.font = font;
        }

        public MsoTriStateWrapper Bold
        {
            get { return font.Bold.ToWrapper(); }
            // Setting msoTriStateMixed or msoTriStateToggle passes that number through unchanged,
            // because the cast does not restrict it.
            set { font.Bold = value.ToOriginal(); }
        }

        public MsoTriStateWrapper Italic
        {
            get { return font.Italic.ToWrapper(); }
            set { font.Italic = value.ToOriginal(); }
        }

        public MsoTriStateWrapper Underline
        {
            get { return font.Underline.ToWrapper(); }
            set { font.Underline = value.ToOriginal(); }
        }

        public ColorFormatWrapper Color
        {
            get { return new ColorFormatWrapper(font.Color); }
        }

        public float Size
        {
            get { return font.Size; }
        }

        public string Name
        {
            get { return font.Name; }
            set { font.Name = value; }
        }

        public MsoTriStateWrapper Subscript
        {
            get { return font.Subscript.ToWrapper(); }
        }

        public MsoTriStateWrapper Superscript
        {
            get { return font.Superscript.ToWrapper(); }
        }
    }
}
