namespace RentaZo.Common
{
    public enum ITagType
    {
        Open,
        Close,
        OpenClose,
        // 129's XLSXITagPreviewInformation (ITag saves its type as a byte).
        EndTag = Close,
        StandAloneTag = OpenClose,
        // The old grid's rich text box (147 RentaZoRichTextBox.cs) names them so.
        Start = Open,
        End = Close,
        StartEnd = OpenClose
    }
}
