namespace RentaZo.Common
{
    public enum ITagType
    {
        Open,
        Close,
        OpenClose,
        // 129's XLSXITagPreviewInformation (ITag saves its type as a byte).
        EndTag = Close,
        StandAloneTag = OpenClose
    }
}
