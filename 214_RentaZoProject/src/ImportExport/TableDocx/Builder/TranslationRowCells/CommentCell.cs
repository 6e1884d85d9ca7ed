/*
 * Writes a row's comments into its cell as plain text with proofing turned off. Comments marked as
 * deleted are skipped, and a row without comments gets an empty cell.
 */
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells;

internal class CommentCell : ITranslationRowCell
{
    private IDocumentBuilder docxBuilder;

    public CommentCell(IDocumentBuilder docxBuilder)
    {
        this.docxBuilder = docxBuilder;
    }

    public void Build(TranslationRowContext rowContext, TranslationRow translationRow)
    {
        docxBuilder.Table.CellBackground = TableDocxColors.EmptyColor;
        docxBuilder.Font.NoProofing = true;

        var comments = translationRow.Decoration.Comments
            .Where(comment => !comment.IsDeleted)
            .Select(comment => lineBreakRegex.Replace(comment.Text, "\u000B"));
        var commentText = string.Join("\n", comments);
        docxBuilder.Write(commentText);
    }

    private static readonly Regex lineBreakRegex = new Regex(@"\r?\n", RegexOptions.Compiled);
}
