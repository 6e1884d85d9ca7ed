/*
 * Compares the last character of the source and target plain text and records a warning when their
 * ending punctuation does not match. Each language's punctuation set comes from the configuration
 * overrides for its language code, or else from the built-in defaults. Two static maps, filled
 * once by the static constructor, let a full-width CJK or Arabic-script mark count as equal to its
 * ordinary counterpart. End-of-sentence marks in both languages also count as a match even when
 * they differ. On a mismatch the warning carries a suggestion built from the source's last
 * character.
 */
using System;
using System.Collections.Generic;
using RentaZo.Languages;
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;


namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Hangles "Ending punctuation" checking type.
    /// </summary>
    internal class EndingPunctuation : QACheckerBase
    {
        /// <summary>
        /// Maps full-width and other CJK punctuation to an ordinary equivalent; read through
        /// GetNormalPunctForCJK.
        /// </summary>
        private static Dictionary<char, char> fullWidthPunctuationMap;

        /// <summary>
        /// Maps Arabic-script punctuation to an ordinary equivalent. Its keys also decide
        /// IsArabicScriptPunctuation.
        /// </summary>
        private static Dictionary<char, char> arabicScriptPunctuationMap;

        /// <summary>
        /// Runs once before the type is first used, so both maps are filled before any lookup in
        /// ProcessSegment.
        /// </summary>
        static EndingPunctuation()
        {
            fullWidthPunctuationMap = new Dictionary<char, char>();
            arabicScriptPunctuationMap = new Dictionary<char, char>();
            FillFullWidthPunctuationMap();
            FillArabicScriptPunctuationMap();
        }

        /// <summary>
        /// Registers the single problem code this checker raises.
        /// </summary>
        public EndingPunctuation(ProblemNameRegistry reg) : base()
        {
            reg.Add(20,            QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckEndingPunctuation;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // Variable declarations 1
            QAConfigurations Config = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;
            Language srcLang = ie.LanguagePair.Source;
            Language trgLang = ie.LanguagePair.Target;

            // Variable declarations 2
            List<char> mySourcePuncts    = new List<char>();
            List<char> mySourceEndpuncts = new List<char>();
            List<char> myTargetPuncts    = new List<char>();
            List<char> myTargetEndpuncts = new List<char>();

            // Check for settings 1
            if (false == Config.CheckEndingPunctuation ||
                source.FinalView.PlainText.Length == 0 ||
                target.FinalView.PlainText.Length == 0)
                return;

            // Variable declarations 3
            bool srcFound = false;
            bool trgFound = false;
            PunctuationOptions srcPuncts = new PunctuationOptions();
            PunctuationOptions trgPuncts = new PunctuationOptions();

            // Search the overrides for the punctuation definition for the language
            foreach (PunctuationOptions item in Config.PunctuationOverrides)
            {
                // A later override with the same language code replaces an earlier one. When
                // source and target share a code, both sides take the same override.
                if (item.LangCode.Equals(srcLang.LangCode))
                {
                    srcFound = true;
                    srcPuncts = item;
                }
                if (item.LangCode.Equals(trgLang.LangCode))
                {
                    trgFound = true;
                    trgPuncts = item;
                }
            }

            // If not found, we use the 'hardcoded' language-depended punctuations
            if (!srcFound)
                srcPuncts = PunctuationOptions.GetDefaultPunctuationOptions(srcLang.LangCode);
            // Each side falls back to the defaults independently, so one language may use an
            // override while the other uses defaults.
            if (!trgFound)
                trgPuncts = PunctuationOptions.GetDefaultPunctuationOptions(trgLang.LangCode);

            // Last chars of source and target
            char lastSChar = source.FinalView.PlainText[source.FinalView.PlainText.Length - 1];
            // The early return above guarantees both plain texts are non-empty, so Length - 1 is a
            // valid index.
            char lastTChar = target.FinalView.PlainText[target.FinalView.PlainText.Length - 1];

            // Fill up the arrays
            foreach (QAPunctuationMark item in srcPuncts.PunctuationMarks)
            {
                // Marks are split by type. The end-of-sentence lists let, for example, a source
                // '.' and a target '!' pass when each is listed as end-of-sentence for its
                // language.
                if (item.MarkType == PunctuationMarkTypes.Any)
                    mySourcePuncts.Add(item.Mark);
                if (item.MarkType == PunctuationMarkTypes.EndOfSentence)
                    mySourceEndpuncts.Add(item.Mark);
            }
            foreach (QAPunctuationMark item in trgPuncts.PunctuationMarks)
            {
                if (item.MarkType == PunctuationMarkTypes.Any)
                    myTargetPuncts.Add(item.Mark);
                if (item.MarkType == PunctuationMarkTypes.EndOfSentence)
                    myTargetEndpuncts.Add(item.Mark);
            }

            // if neither the last character in the source nor the last character in the target is a punctuation,
            // we do nothing. Not even if one of the segments is empty.
            if (!CharType.IsPunctuation(lastSChar) && !CharType.IsPunctuation(lastTChar))
                return;

            string sAllStr = source.FinalView.PlainText;
            string tAllStr = target.FinalView.PlainText;
            // Stays true when the two last characters are equal; otherwise the chain below decides
            // whether they are equivalent. From here on, at least one of the two is punctuation.
            bool bIsValidMatch = true;

            if (lastSChar != lastTChar)
            {
                // The map is tried in both directions. Example: a source ending in '。' and a
                // target ending in '.' match because the map sends '。' to '.'. The Arabic-script
                // map is checked the same way next.
                if (CJK.IsCJK(lastSChar) &&
                    GetNormalPunctForCJK(lastSChar) == lastTChar)
                {
                    bIsValidMatch = true;
                }
                else if (CJK.IsCJK(lastTChar) &&
                    GetNormalPunctForCJK(lastTChar) == lastSChar)
                {
                    bIsValidMatch = true;
                }
                else if (IsArabicScriptPunctuation(lastSChar) &&
                         GetNormalPunctForArabicScript(lastSChar) == lastTChar)
                {
                    bIsValidMatch = true;
                }
                else if (IsArabicScriptPunctuation(lastTChar) &&
                         GetNormalPunctForArabicScript(lastTChar) == lastSChar)
                {
                    bIsValidMatch = true;
                }
                else if ((srcLang.MajorLang == "gre") &&
                    lastSChar == ';' && lastTChar == '?' ||
                (trgLang.MajorLang == "gre") && lastSChar == '?' && lastTChar == ';'
                    )
                {
                    // Semicolon and question mark are the same character in Greek.
                    // #73432
                    bIsValidMatch = true;
                }
                else
                {
                    // Any other pair of different last characters is a mismatch, unless the
                    // end-of-sentence test below overrides it.
                    bIsValidMatch = false;
                }
            }
            // Runs after the equivalence chain and can turn a mismatch back into a match. Example:
            // a source '?' and a target '.' pass when each is an end-of-sentence mark for its own
            // language.
            if (mySourceEndpuncts.Contains(lastSChar) && myTargetEndpuncts.Contains(lastTChar))
            {
                bIsValidMatch = true;
            }

            if (!bIsValidMatch)
            {
                SegmentBuilder sbr = new SegmentBuilder();

                int cpos = -1;
                int cLength = 1;

                // Both sides end in punctuation: the warning covers the target's last character,
                // with the source's mark as the suggestion.
                if (CharType.IsPunctuation(lastSChar) && CharType.IsPunctuation(lastTChar))
                {
                    sbr.AppendChar(lastSChar);
                    cpos = target.FinalText.Length - 1;
                }
                // Only the target ends in punctuation: its last character is flagged, with an
                // empty suggestion.
                if (!CharType.IsPunctuation(lastSChar) && CharType.IsPunctuation(lastTChar))
                {
                    cpos = target.FinalText.Length - 1;
                }
                // Only the source ends in punctuation: the warning is a zero-length position just
                // past the target's end, with the source's mark as the suggestion.
                if (CharType.IsPunctuation(lastSChar) && !CharType.IsPunctuation(lastTChar))
                {
                    sbr.AppendChar(lastSChar);
                    cpos = target.FinalText.Length;
                    cLength = 0;
                }

                Segment suggestionStartToCollect = sbr.ToSegment();

                ewr.AddWarningUsingFinalPosition(target, 20,
                    5, null, true,
                    cpos, cLength, target.GetHashCode(),
                    false, suggestionStartToCollect, false, false);
            }
        }

        /// <summary>
        /// Returns the ordinary equivalent from the full-width map, or '\0' when the character is
        /// not a key.
        /// </summary>
        private static char GetNormalPunctForCJK(char cjkPunct)
        {
            if (fullWidthPunctuationMap.ContainsKey(cjkPunct))
            {
                return fullWidthPunctuationMap[cjkPunct];
            }
            else
            {
                return '\0';
            }
        }


        /// <summary>
        /// Same lookup against the Arabic-script map, again returning '\0' for characters that are
        /// not keys.
        /// </summary>
        private static char GetNormalPunctForArabicScript(char arabicScriptPunct)
        {
            if (arabicScriptPunctuationMap.ContainsKey(arabicScriptPunct))
            {
                return arabicScriptPunctuationMap[arabicScriptPunct];
            }
            else
            {
                return '\0';
            }
        }

        private static bool IsArabicScriptPunctuation(char c)
        {
            return arabicScriptPunctuationMap.ContainsKey(c);
        }

        private static void FillArabicScriptPunctuationMap()
        {
            // The Count guard makes a second call return early instead of failing: Dictionary.Add
            // throws on a duplicate key.
            if (arabicScriptPunctuationMap.Count > 0)
                return;

            arabicScriptPunctuationMap.Add('،', ',');
            arabicScriptPunctuationMap.Add('؛', ';');
            arabicScriptPunctuationMap.Add('؟', '?');
            arabicScriptPunctuationMap.Add('٪', '%');
            arabicScriptPunctuationMap.Add('۔', '.');
        }


        private static void FillFullWidthPunctuationMap()
        {
            // Same guard as for the Arabic-script map. Because Dictionary.Add throws on
            // duplicates, each key below must appear only once.
            if (fullWidthPunctuationMap.Count > 0)
                return;

            fullWidthPunctuationMap.Add('。', '.');
            fullWidthPunctuationMap.Add('、', ',');
            fullWidthPunctuationMap.Add('〈', '<');
            fullWidthPunctuationMap.Add('〉', '>');
            fullWidthPunctuationMap.Add('《', '«');
            fullWidthPunctuationMap.Add('》', '»');
            fullWidthPunctuationMap.Add('「', '\'');
            fullWidthPunctuationMap.Add('」', '\'');
            fullWidthPunctuationMap.Add('『', '"');
            fullWidthPunctuationMap.Add('』', '"');
            fullWidthPunctuationMap.Add('【', '(');
            fullWidthPunctuationMap.Add('】', ')');
            fullWidthPunctuationMap.Add('〔', '(');
            fullWidthPunctuationMap.Add('〕', ')');
            fullWidthPunctuationMap.Add('〖', '(');
            fullWidthPunctuationMap.Add('〗', ')');
            fullWidthPunctuationMap.Add('〘', '(');
            fullWidthPunctuationMap.Add('〙', ')');
            fullWidthPunctuationMap.Add('〚', '[');
            fullWidthPunctuationMap.Add('〛', ']');
            fullWidthPunctuationMap.Add('〝', '‟');
            fullWidthPunctuationMap.Add('〞', '″');
            fullWidthPunctuationMap.Add('〟', '„');
            fullWidthPunctuationMap.Add('﹐', ',');
            fullWidthPunctuationMap.Add('﹑', ',');
            fullWidthPunctuationMap.Add('﹒', '.');
            fullWidthPunctuationMap.Add('﹔', ';');
            fullWidthPunctuationMap.Add('﹕', ':');
            fullWidthPunctuationMap.Add('﹖', '?');
            fullWidthPunctuationMap.Add('﹗', '!');
            fullWidthPunctuationMap.Add('﹘', '—');
            fullWidthPunctuationMap.Add('﹙', '(');
            fullWidthPunctuationMap.Add('﹚', ')');
            fullWidthPunctuationMap.Add('﹜', '}');
            fullWidthPunctuationMap.Add('﹛', '{');
            fullWidthPunctuationMap.Add('﹞', ')');
            fullWidthPunctuationMap.Add('﹝', '(');
            fullWidthPunctuationMap.Add('？', '?');
            fullWidthPunctuationMap.Add('！', '!');
            fullWidthPunctuationMap.Add('＂', '"');
            fullWidthPunctuationMap.Add('＇', '\'');
            fullWidthPunctuationMap.Add('（', '(');
            fullWidthPunctuationMap.Add('）', ')');
            fullWidthPunctuationMap.Add('，', ',');
            fullWidthPunctuationMap.Add('．', '.');
            fullWidthPunctuationMap.Add('：', ':');
            fullWidthPunctuationMap.Add('［', '[');
            fullWidthPunctuationMap.Add('］', ']');
            fullWidthPunctuationMap.Add('｛', '{');
            fullWidthPunctuationMap.Add('｝', '}');
            fullWidthPunctuationMap.Add('｟', '(');
            fullWidthPunctuationMap.Add('｠', ')');
            fullWidthPunctuationMap.Add('｡', '.');
            fullWidthPunctuationMap.Add('｢', ')');
            fullWidthPunctuationMap.Add('｣', ')');
            fullWidthPunctuationMap.Add('､', ',');
        }
    }
}
