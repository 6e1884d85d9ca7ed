/*
 * Fills the target-text cell of a translation row using the paragraph style for the target
 * language, with proofing on and a read-only background when the row is locked or the export is
 * read-only. Unless the cell is to stay empty, the target segment is written with each target tag
 * paired to an identical source tag.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using RentaZo.Project.ImportExport.TableDocx.Builder.Tags;
using System.Drawing;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells
{
    internal class TargetSegmentCell : ITranslationRowCell
    {
        /// <summary>
        /// IsReadOnly shades every target cell as read-only; LeaveEmpty keeps the styling but
        /// writes no text.
        /// </summary>
        internal record Settings(bool IsReadOnly, bool LeaveEmpty);

        private readonly IDocumentBuilder _docxBuilder;
        private readonly ISegmentWriter _segmentWriter;
        private readonly ILocalizationManager _locaManager;
        private readonly Settings _settings;

        public TargetSegmentCell(IDocumentBuilder docxBuilder, ISegmentWriter segmentWriter, ILocalizationManager locaManager, Settings settings)
        {
            _docxBuilder = docxBuilder;
            _segmentWriter = segmentWriter;
            _locaManager = locaManager;
            _settings = settings;
        }

        public void Build(TranslationRowContext rowContext, TranslationRow translationRow)
        {
            _docxBuilder.Paragraph.StyleName = TableDocxStyles.ParagraphStyleName(rowContext.TargetLangCode);
            // Turns proofing back on, since the status cell switches it off on the shared builder
            // font.
            _docxBuilder.Font.NoProofing = false;

            Color cellBackGround = translationRow.Decoration.Locked || _settings.IsReadOnly
                ? TableDocxColors.ReadOnlyCellBackgroundColor
                : TableDocxColors.EmptyColor;

            _docxBuilder.Table.CellBackground = cellBackGround;

            if (!_settings.LeaveEmpty)
            {
                _segmentWriter.Write(
                        translationRow.Target,
                        TagMatcher.GetTargetTagIndicesInSource(translationRow.Source.ITags, translationRow.Target.ITags),
                        _locaManager.IsRtlLanguage(rowContext.TargetLangCode));
            }
        }
    }
}
