/*
 * Writes a row's source segment into a grey, read-only cell. It tags the paragraph with the source
 * language and passes the right-to-left setting to the segment writer.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using RentaZo.Project.ImportExport.TableDocx.Builder.Tags;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells;

internal class SourceSegmentCell : ITranslationRowCell
{
    private IDocumentBuilder docxBuilder;
    private ISegmentWriter segmentWriter;
    private ILocalizationManager locaManager;

    public SourceSegmentCell(IDocumentBuilder docxBuilder, ISegmentWriter segmentWriter, ILocalizationManager locaManager)
    {
        this.docxBuilder = docxBuilder;
        this.segmentWriter = segmentWriter;
        this.locaManager = locaManager;
    }

    public void Build(TranslationRowContext rowContext, TranslationRow translationRow)
    {
        docxBuilder.Table.CellBackground = TableDocxColors.ReadOnlyCellBackgroundColor;
        // The paragraph style marks the text as being in the source language. The import relies on
        // this style to tell the language of a paragraph, and SetupDefaults must have created it
        // beforehand.
        docxBuilder.Paragraph.StyleName = TableDocxStyles.ParagraphStyleName(rowContext.SourceLangCode);
        docxBuilder.Font.NoProofing = true;
        // The tag indices are computed from the source segment's own tags and passed to the
        // segment writer together with the segment.
        var targetTagIndicesInSource = TagMatcher.GetTargetTagIndicesInSource(translationRow.Source.ITags, translationRow.Source.ITags);
        // The segment writer uses this setting to lay out right-to-left source languages.
        var isLanguageRtl = locaManager.IsRtlLanguage(rowContext.SourceLangCode);
        segmentWriter.Write(translationRow.Source, targetTagIndicesInSource, isLanguageRtl);
    }
}
