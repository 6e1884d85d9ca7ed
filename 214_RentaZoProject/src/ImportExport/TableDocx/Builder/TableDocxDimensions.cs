/*
 * Fixed widths, in points, for the ID, comment and status columns. The variable-width columns
 * share the rest of the page width.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal static class TableDocxDimensions
{
    public static readonly int IdColumnWidth = 33;
    public static readonly int CommentColumnWidth = 60;
    public static readonly int StatusColumnWidth = 82;
}
