/*
 * Carries one text value with flags for kept state, HTML content and HTML encoding.
 */
namespace RentaZo.SymeTia
{
    public class MustKeepModel
    {
        public bool Kept { get; set; }
        public string TextValue { get; set; }
        public bool IsHtmlString { get; set; }
        public bool IsHtmlEncoded{ get; set; }
    }
}
