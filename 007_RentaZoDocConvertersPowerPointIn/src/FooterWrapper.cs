/*
 * Wraps a header-footer object reached as a slide master's footer and passes its Text straight
 * through in both directions.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class FooterWrapper
    {
        private readonly MsPPT9.Interop.HeaderFooter footer;

        public FooterWrapper(MsPPT9.Interop.HeaderFooter footer)
        {
            this.footer = footer;
        }

        public string Text
        {
            get { return footer.Text; }
            set { footer.Text = value; }
        }
    }
}
