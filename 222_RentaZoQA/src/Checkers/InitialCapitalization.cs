/*
 * Compares the letter case of the first non-whitespace character in source and target and records
 * a warning with a case-corrected suggestion when the target does not follow the source. Those
 * characters are located in the plain text for the comparison. The target's first non-whitespace,
 * non-marker character is then located again in the final text so the warning points at the right
 * place. When either first character is caseless, such as a digit, nothing is reported.
 */
using System;
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Handles "Initial capitalization" checking type.
    /// </summary>
    internal class InitialCapitalization : QACheckerBase
    {
        public InitialCapitalization(ProblemNameRegistry reg) : base()
        {
            reg.Add(30,      QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckInitialCapitalization;
        }

        /// <summary>
        /// Process a segment, and eventually find ittial capitalization warnigs.
        /// </summary>
        /// <param name="unit">The segment (source, target) to check.</param>
        /// <param name="ie">Utility class for processing the segments.</param>
        /// <param name="ewr">Used to record warnings and errors found.</param>
        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // Variable declarations.
            QAConfigurations Config = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;

            // -1 means no non-whitespace character has been found yet.
            int source_FirstLetterPos = -1; // #69766
            int target_FirstLetterPos = -1; // #69766

            if (false == Config.CheckInitialCapitalization)
            {
                return;
            }

            Segment src = source;
            Segment trg = target;

            if (FormattedString.Equals(src.FinalText, null) ||
                FormattedString.Equals(trg.FinalText, null))
                return;

            // Empty texts end the check before any character is indexed.
            if (src.FinalText.Length == 0 ||
                trg.FinalText.Length == 0)
                return;

            // Find first text character.
            // (not only char with FmtType.Normal, but the first text char,
            //  because could be a very first CrLf.)
            for (int cPos = 0; cPos < src.FinalView.PlainText.Length; ++cPos) // #69766
            {
                // Only space, tab, CR and LF are skipped, so a segment starting with a line break
                // or indentation is judged by its first visible character. Other whitespace, such
                // as a no-break space, counts as the first character.
                if ( src.FinalView.PlainText[cPos] != '\r' && // #69766
                     src.FinalView.PlainText[cPos] != '\t' && // #69766
                     src.FinalView.PlainText[cPos] != '\n' && // #69766
                     src.FinalView.PlainText[cPos] != ' ' ) // #69766
                {
                    source_FirstLetterPos = cPos;
                    break;
                }
            }

            for (int cPos = 0; cPos < trg.FinalView.PlainText.Length; ++cPos) // #69766
            {
                if ( trg.FinalView.PlainText[cPos] != '\r' && // #69766
                     trg.FinalView.PlainText[cPos] != '\t' && // #69766
                     trg.FinalView.PlainText[cPos] != '\n' && // #69766
                     trg.FinalView.PlainText[cPos] != ' ' ) // #69766
                {
                    target_FirstLetterPos = cPos;
                    break;
                }
            }

            // A segment made only of these whitespace characters ends the check.
            if (source_FirstLetterPos == -1 ||
                target_FirstLetterPos == -1)
                return;

            // A first character that is neither upper- nor lower-case ends the check, so "3 items"
            // against "3 Artikel" never warns.
            if (src.FinalView.PlainText.Length > 0 &&
                !Char.IsUpper(src.FinalView.PlainText[source_FirstLetterPos]) &&
                !Char.IsLower(src.FinalView.PlainText[source_FirstLetterPos]))
                return;

            if (trg.FinalView.PlainText.Length > 0 &&
                !Char.IsUpper(trg.FinalView.PlainText[target_FirstLetterPos]) &&
                !Char.IsLower(trg.FinalView.PlainText[target_FirstLetterPos]))
                return;

            if (src.FinalView.PlainText.Length > 0 &&
                trg.FinalView.PlainText.Length > 0)
            {
                // Example: source "Open" and target "öffnen" have an upper-case source and a
                // non-upper target, so the suggestion becomes 'Ö'.
                if ((Char.IsUpper(src.FinalView.PlainText[source_FirstLetterPos]) &&
                     !Char.IsUpper(trg.FinalView.PlainText[target_FirstLetterPos])
                    ) ||
                    (Char.IsLower(src.FinalView.PlainText[source_FirstLetterPos]) &&
                     !Char.IsLower(trg.FinalView.PlainText[target_FirstLetterPos])
                    )
                   )
                {
                    // If the source is lowercase and the target is not caseless.
                    var suggestionBuilder = new SegmentBuilder();
                    // The suggestion is only the target's first letter in the source's case, not
                    // the whole segment.
                    if (Char.IsUpper(src.FinalView.PlainText[source_FirstLetterPos]))
                        suggestionBuilder.AppendChar(Char.ToUpper(target.FinalView.PlainText[target_FirstLetterPos]));
                    if (Char.IsLower(src.FinalView.PlainText[source_FirstLetterPos]))
                        suggestionBuilder.AppendChar(Char.ToLower(target.FinalView.PlainText[target_FirstLetterPos]));
                    var suggestion = suggestionBuilder.ToSegment();

                    // Record warning.
                    int actualTrgFirstLetterPos = -1;
                    // The plain-text index can differ from the final-text index when markers come
                    // first. The target position is therefore found again here, skipping markers
                    // and the same four whitespace characters.
                    for (int i = 0; i < trg.FinalText.Length; i++)
                    {
                        if (!trg.FinalView[i].IsMarker && 
                            trg.FinalText[i].CharValue != ' ' && 
                            trg.FinalText[i].CharValue != '\t' && 
                            trg.FinalText[i].CharValue != '\n' &&
                            trg.FinalText[i].CharValue != '\r')
                          {
                               actualTrgFirstLetterPos = i;
                               break;
                          }
                    }
                    ewr.AddWarningUsingFinalPosition(target, 30,
                                                     2,
                                                     null, true,
                                                     actualTrgFirstLetterPos, 1,
                                                     target.GetHashCode(),
                                                     false, suggestion, false, false);
                }
            }
        }
    }
}
