using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>The conditional formatting of a table style part (w:tblStylePr) (no part held it).</summary>
    public class TableStyleProperty
    {
        public TableStyleTypeEnum Type { get; set; } = TableStyleTypeEnum.Undetermined;
        public PPr PPr { get; set; } = new PPr();
        public RPr RPr { get; set; } = new RPr();
    }
}
