/*
 * Wraps a header and footer set reached from MasterWrapper.HeadersFooters and exposes only its
 * footer, wrapped anew on every read.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class HeadersFootersWrapper
    {
        private readonly MsPPT9.Interop.HeadersFooters headersFooters;

        public HeadersFootersWrapper(MsPPT9.Interop.HeadersFooters headersFooters)
        {
            this.headersFooters = headersFooters;
        }

        public FooterWrapper Footer
        {
            get { return new FooterWrapper(headersFooters.Footer); }
        }
    }
}
