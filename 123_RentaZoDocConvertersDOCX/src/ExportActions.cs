/*
 * Declares two plain enums, one of four track-change circumstances and one of four export actions,
 * with no behaviour attached.
 */
namespace RentaZo.DocConverters.DOCX
{
    public enum ExportCircumstances
    {
        InsideInsertion,
        InsideDeletion,
        NoTrackChange,
        Missing
    }

    public enum ExportAction
    {
        Accept,
        Reject,
        Export,
        Remove
    }
}
