/*
 * Reports target characters that the tag definition's output encoding cannot represent. It records
 * problem 5 when the unit has no entity for the character and problem 6 when it has more than one.
 * Both checks walk the target's plain text and map each hit back to a span in the formatted text
 * before recording a warning.
 */
using RentaZo.CoreStructures;
using RentaZo.Translation;

namespace RentaZo.QA.XmlCheckers
{
    class CharsAndEntities : QACheckerBase
    {
        public CharsAndEntities(ProblemNameRegistry reg)
            : base()
        {
            reg.Add(5, QADefaultSeverity.Warning_CanChange);
            reg.Add(6, QADefaultSeverity.Warning_CanChange);
        }


        public override bool Enabled(QAConfigurations qaConfig)
        {
            return true;
        }


        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // With both switches off there is nothing to check; each loop below is also gated by
            // its own switch.
            if (!ie.Config.Xml02005 && !ie.Config.Xml02006)
                return;

            Segment source = unit.Source;
            Segment target = unit.Target;
            
            // Without an output encoding id there is no detector, so c stays null and both checks
            // are skipped.
            Bridarix.Utils.CodePageDetector c = unit.TagDefinition.OutputEncodingId == null ? null : Bridarix.Utils.CodePageDetector.GetDetector(unit.TagDefinition.OutputEncodingId.Value);
            int hash = 0;
            if (c != null)
            {
                if (ie.Config.Xml02005 || ie.Config.Xml02006)
                    hash = target.GetHashCode();
            }

            if (c != null && ie.Config.Xml02005)
            {
                // first: characters not encodeable
                for (int i = 0; i < target.FinalView.PlainText.Length; ++i)
                {
                    if (!(c.isThisCharPartOfTheEncoding((int)target.FinalView.PlainText[i])) && unit.FilterGetEntityCount(target.FinalView.PlainText[i]) == 0)
                    {
                        // The span runs from the formatted position of plain index i to that of i
                        // + 1, so formatting between the two characters is included; if the calls
                        // return 7 and 9, the warning covers pos 7, len 2.
                        int pos = target.FinalView.FormattedTextPosFromPlain(i, true);
                        int len = target.FinalView.FormattedTextPosFromPlain(i + 1, false) - pos;
                        ewr.AddWarningUsingFinalPosition(target, 5, 1, new string[1] { target.FinalView.PlainText[i].ToString() },
                            true, pos, len, hash, false, null, true, false);
                    }
                }
            }
            if (c != null && ie.Config.Xml02006)
            {
                // second: characters with multiple entities
               for (int i = 0; i < target.FinalView.PlainText.Length; ++i)
                {
                    // A character with exactly one entity is skipped by both checks, since problem
                    // 5 needs zero entities and problem 6 needs more than one.
                    if (!(c.isThisCharPartOfTheEncoding((int)target.FinalView.PlainText[i])) && unit.FilterGetEntityCount(target.FinalView.PlainText[i]) > 1)
                    {
                        int pos = target.FinalView.FormattedTextPosFromPlain(i, true);
                        int len = target.FinalView.FormattedTextPosFromPlain(i + 1, false) - pos;
                        ewr.AddWarningUsingFinalPosition(target, 6, 1, new string[1] { target.FinalView.PlainText[i].ToString() },
                            true, pos, len, hash, false, null, true, false);
                    }
                }
            }


        }
    }
}
