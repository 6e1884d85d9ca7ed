/*
 * Wraps a shape's text-effect format and passes its text through. Bold and italic convert between
 * wrapper and interop tri-state values by numeric cast in both directions.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class TextEffectFormatWrapper
    {
        private readonly MsPPT9.Interop.TextEffectFormat textEffectFormat;

        public TextEffectFormatWrapper(MsPPT9.Interop.TextEffectFormat textEffectFormat)
        {
            this.textEffectFormat = textEffectFormat;
        }

        public string Text
        {
            get { return textEffectFormat.Text; }
            set { textEffectFormat.Text = value; }
        }

        /// <summary>
        /// A set writes whatever tri-state number it is given, msoTriStateToggle included, without
        /// checking it here.
        /// </summary>
        public MsoTriStateWrapper FontBold
        {
            get { return textEffectFormat.FontBold.ToWrapper(); }
            set { textEffectFormat.FontBold = value.ToOriginal(); }
        }

        public MsoTriStateWrapper FontItalic
        {
            get { return textEffectFormat.FontItalic.ToWrapper(); }
            set { textEffectFormat.FontItalic = value.ToOriginal(); }
        }
    }
}
