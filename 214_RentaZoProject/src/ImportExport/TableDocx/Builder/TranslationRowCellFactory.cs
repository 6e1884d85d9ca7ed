/*
 * Creates the cell builders that CreateColumnDefinitions attaches to its columns. Each call
 * returns a new cell object, and all of them write through the same document builder. Cells that
 * show segments also get the segment writer and the localization manager.
 */
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal class TranslationRowCellFactory : ITranslationRowCellFactory
{
    private IDocumentBuilder docxBuilder;
    private ISegmentWriter segmentWriter;
    private ILocalizationManager locaManager;

    public TranslationRowCellFactory(IDocumentBuilder docxBuilder, ISegmentWriter segmentWriter, ILocalizationManager locaManager)
    {
        this.docxBuilder = docxBuilder;
        this.segmentWriter = segmentWriter;
        this.locaManager = locaManager;
    }

    public ITranslationRowCell Id()
    {
        return new IdCell(docxBuilder);
    }

    public ITranslationRowCell SourceSegment()
    {
        return new SourceSegmentCell(docxBuilder, segmentWriter, locaManager);
    }

    /// <summary>
    /// With two target columns, the first target column is built read-only and the second editable,
    /// which may be left empty. With one target column, that column is editable and filled.
    /// </summary>
    public ITranslationRowCell TargetSegment(bool isReadOnly = false, bool leaveEmpty = false)
    {
        var settings = new TargetSegmentCell.Settings(IsReadOnly: isReadOnly, LeaveEmpty: leaveEmpty);
        return new TargetSegmentCell(docxBuilder, segmentWriter, locaManager, settings);
    }

    public ITranslationRowCell Comment() => new CommentCell(docxBuilder);

    public ITranslationRowCell Status() => new StatusCell(docxBuilder, locaManager);
}
