/*
 * Fills a translation row's status cell: the segment's translation state picks both a background
 * colour and a localized label, and the match rate and lock flag add extra text. Build sets the
 * shading and an 8-point font with proofing off before writing, and those font settings stay on
 * the shared builder for whatever is written next, so the target cell sets proofing back on
 * itself.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using System;
using System.Text;

namespace RentaZo.Project.ImportExport.TableDocx.Builder.TranslationRowCells
{
    internal class StatusCell : ITranslationRowCell
    {
        /// <summary>
        /// Known translation state codes; each must appear in both switch mappings below, since an
        /// unlisted state throws in either.
        /// </summary>
        private const ushort StateNotStarted = 0;
        private const ushort StatePreTranslated = 1000;
        private const ushort StateEdited = 2000;
        private const ushort StateConfirmed = 3000;
        private const ushort StateReviewer1Confirmed = 3200;
        private const ushort StateAssembledFromFragments = 4000;
        private const ushort StateProofread = 5000;
        private const ushort StateMachineTranslated = 6000;
        private const ushort StateRejected = 7000;

        /// <summary>
        /// Match rate value shown as the localized XTranslated label instead of a percentage.
        /// </summary>
        private const int MatchRateXTranslated = 102;

        private readonly IDocumentBuilder _docxBuilder;
        private readonly ILocalizationManager _locaManager;

        public StatusCell(IDocumentBuilder docxBuilder, ILocalizationManager locaManager)
        {
            _docxBuilder = docxBuilder;
            _locaManager = locaManager;
        }

        public void Build(TranslationRowContext rowContext, TranslationRow translationRow)
        {
            _docxBuilder.Table.CellBackground = GetStatusColor(translationRow.Decoration);

            // Status text is excluded from spell checking and written at 8 points.
            _docxBuilder.Font.NoProofing = true;
            _docxBuilder.Font.Size = 8d;
            _docxBuilder.Write(GetStatusText(translationRow.Decoration));
        }

        private string GetStatusText(RowDecoration rowDecoration)
        {
            var subKey = rowDecoration.TranslationState switch
                         {
                             StateNotStarted => "NotStarted",
                             StatePreTranslated => "PreTranslated",
                             StateEdited => "Edited",
                             StateConfirmed => "Confirmed",
                             StateReviewer1Confirmed => "Reviewer1Confirmed",
                             StateAssembledFromFragments => "AssembledFromFragments",
                             StateProofread => "Proofread",
                             StateMachineTranslated => "MachineTranslated",
                             StateRejected => "Rejected",
                             _ => throw new NotImplementedException()
                         };

            // Resource keys are built from the state name, e.g. Confirmed reads
            // Project.TableDocx.Docx.SegmentStatus.Confirmed.
            var translationStateString = _locaManager.GetString("Project.TableDocx.Docx.SegmentStatus." + subKey);

            // Zero or negative rates add nothing, 102 adds the XTranslated label in parentheses,
            // and any other rate adds it as a percentage, e.g. 85 gives " (85%)".
            var xTranslationString = rowDecoration.MatchRate switch
                                     {
                                         <= 0                                    => string.Empty,
                                         MatchRateXTranslated                    => " (" + _locaManager.GetString("Project.TableDocx.Docx.SegmentStatus.XTranslated") + ")",
                                         _                                       => $" ({rowDecoration.MatchRate}%)"
                                     };

            StringBuilder sb = new();
            sb.Append(translationStateString);
            sb.Append(xTranslationString);

            if (rowDecoration.Locked)
            {
                // The vertical tab is Aspose's line break character, so the locked label appears
                // on its own line within the cell, e.g. Confirmed (85%) then [Locked].
                sb.Append("\v[" + _locaManager.GetString("Project.TableDocx.Docx.SegmentStatus.Locked") + "]");
            }

            return sb.ToString();
        }

        private System.Drawing.Color GetStatusColor(RowDecoration rowDecoration)
        {
            // An unknown state throws here before any text is written, since Build sets the colour
            // first.
            return rowDecoration.TranslationState switch
                   {
                       StateNotStarted                 => TableDocxColors.StatusNotStarted,
                       StatePreTranslated              => TableDocxColors.StatusPreTranslated,
                       StateEdited                     => TableDocxColors.StatusEdited,
                       StateConfirmed                  => TableDocxColors.StatusConfirmed,
                       StateReviewer1Confirmed         => TableDocxColors.StatusReviewer1Confirmed,
                       StateAssembledFromFragments     => TableDocxColors.StatusAssembledFromFragments,
                       StateProofread                  => TableDocxColors.StatusProofread,
                       StateMachineTranslated          => TableDocxColors.StatusMachineTranslated,
                       StateRejected                   => TableDocxColors.StatusRejected,
                       _                               => throw new NotImplementedException()
                   };
        }
    }
}
