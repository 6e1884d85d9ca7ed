/*
 * Records one header scan hit: its line, its start offset within that line and its content type.
 */
namespace RentaZo.DocConverters.MSG
{
    internal class HeaderScanInfo
    {
        public int LineIndex { get; set; }
        public int StartIndexInLine { get; set; }
        public ContentType Type { get; set; }

    }
}
