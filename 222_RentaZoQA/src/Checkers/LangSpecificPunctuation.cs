/*
 * Checks every punctuation character in the target against the marks allowed for the target
 * language. Those marks come from a configuration override for the language code, or else from the
 * language-specific defaults. Each disallowed mark gets its own positioned warning. If no marks
 * are defined for the language at all, a single unpositioned warning naming the language is
 * recorded instead and checking stops.
 */
using System;
using System.Collections.Generic;
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Handles "Language-specific punctuation" checking type.
    /// </summary>
    internal class LangSpecificPunctuation : QACheckerBase
    {
        public LangSpecificPunctuation(ProblemNameRegistry reg) : base()
        {
            reg.Add(78,                         QADefaultSeverity.Warning_CanChange);
            reg.Add(80,   QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckForLangSpecificPunctuation;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // Variable declarations 1
            QAConfigurations Config = ie.Config;
            Segment target = unit.Target;
            Language trgLang = ie.LanguagePair.Target;

            // Checking for settings 1
            if (target.FinalView.IsEmptyText)
                return;

            // Variable declarations 2
            bool trgFound = false;
            PunctuationOptions trgPuncts  = new PunctuationOptions();

            // Search the overrides for the punctuation definition for the language
            foreach (PunctuationOptions item in Config.PunctuationOverrides)
            {
                // When several overrides share the target's code, the last one wins.
                if (item.LangCode.Equals(trgLang.LangCode))
                {
                    trgFound = true;
                    trgPuncts = item;
                }
            }

            // If not found, we use the 'hardcoded' language-depended punctuations
            if (!trgFound)
                trgPuncts = PunctuationOptions.GetLangSpecificDefaultPunctuationOptions(trgLang.LangCode);

            // Variable declarations 3
            List<char> mvTrgPunts = new List<char>();

            // MarkType is ignored here, so every defined mark is allowed anywhere in the target.
            foreach (QAPunctuationMark item in trgPuncts.PunctuationMarks)
            {
                mvTrgPunts.Add(item.Mark);
            }

            // Checking
            for (int cPos = 0; cPos < target.FinalText.Length; cPos++)
            {
                if (!target.FinalText[cPos].IsMarker)
                {
                    char charToCheck;
                    if (CharType.IsPunctuation(charToCheck = target.FinalText[cPos].CharValue))
                    {
                        // This test sits inside the loop, so the no-definition warning appears
                        // only when the target holds at least one punctuation character. A target
                        // without punctuation gets no warning at all.
                        if (trgPuncts.PunctuationMarksCount == 0)
                        {
                            ewr.Add(80, 5,
                                new string[] { trgLang.DisplayName },
                                true, CharIndex.Invalid, 0, target.GetHashCode(),
                                false, null, false, false);

                            return;
                        }
                        // Each occurrence is reported separately at its final-text index, markers
                        // included. Example: with '!' not allowed and no markers, "a!b!" gives two
                        // warnings, at 1 and 3.
                        if (!mvTrgPunts.Contains(charToCheck))
                        {
                            ewr.AddWarningUsingFinalPosition(target, 78,
                                5,
                                 new string[] { charToCheck.ToString() }, true,
                                 cPos, 1, target.GetHashCode(),
                                 false, null, false, false);
                        }
                    }
                }
            }
        }
    }
}
