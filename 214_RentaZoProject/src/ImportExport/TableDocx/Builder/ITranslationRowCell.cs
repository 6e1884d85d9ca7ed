/*
 * Builds one cell of a translation row from the row context and row data.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal interface ITranslationRowCell
{
    void Build(TranslationRowContext rowContext, TranslationRow translationRow);
}
