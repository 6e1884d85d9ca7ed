/*
 * Creates cell builders for a row's id, source, target, comment and status. A target cell can be
 * read-only or left empty.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal interface ITranslationRowCellFactory
{
    ITranslationRowCell Id();

    ITranslationRowCell SourceSegment();

    ITranslationRowCell TargetSegment(bool isReadOnly = false, bool leaveEmpty = false);

    ITranslationRowCell Comment();

    ITranslationRowCell Status();
}
