/*
 * Fills the ID cell on a grey read-only background. It writes the 1-based row position at 8
 * points, a line break, and then the row's RowID at 1 point.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells;

internal class IdCell : ITranslationRowCell
{
    private IDocumentBuilder docxBuilder;

    public IdCell(IDocumentBuilder docxBuilder)
    {
        this.docxBuilder = docxBuilder;
    }

    public void Build(TranslationRowContext rowContext, TranslationRow translationRow)
    {
        docxBuilder.Table.CellBackground = TableDocxColors.ReadOnlyCellBackgroundColor;
        docxBuilder.Font.NoProofing = true;
        docxBuilder.Font.Size = 8.0;
        // The position is counted per table and also counts locked rows that were not exported, so
        // the numbers can have gaps.
        docxBuilder.Write($"{rowContext.RowIdx}\u000B");
        // The RowId is small and should not easily be changed
        docxBuilder.Font.Size = 1.0;
        docxBuilder.Write($"{translationRow.RowID}");
    }
}
