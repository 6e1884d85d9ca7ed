/*
 * Finds words in the target that repeat the word immediately before them and records a single
 * warning listing all of them. checkWords walks the target's characters, splitting them into words
 * and gaps. It pairs each word with the previous one only when nothing but spaces separates them,
 * and reports the first pair's position. ProcessSegment joins the repeated words with
 * concatenateWords and attaches the warning at that first position.
 */
using System;
using System.Text;
using System.Collections.Generic;

using RentaZo.Translation;
using RentaZo.CoreStructures;
using RentaZo.QAInterfaces;
using RentaZo.Languages;


namespace RentaZo.QA.Checkers
{
	/// <summary>
	/// Handles "Duplicate words" checking type.
	/// </summary>
	internal class DuplicateWords : QACheckerBase
    {
        public DuplicateWords(ProblemNameRegistry reg) : base()
        {
            reg.Add(85,    QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckDuplicateWords;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            Segment target = unit.Target;
            int i_startpos = 0;
            int i_len = 0;
            // For English targets a repeated "had" is not reported, since "had had" is valid
            // English.
            bool isTargetLanguageEnglish = ie.LanguagePair.Target.MajorLang == "eng";
            List<string> c_badwords = checkWords(target, out i_startpos, out i_len, isTargetLanguageEnglish);
            // One warning covers every duplicate found; its position comes from the first
            // duplicate.
            if (c_badwords.Count != 0)
            {
                ewr.AddWarningUsingFinalPosition(target, 85,
                    7,
                    new string[] { concatenateWords(c_badwords) }, true,
                    i_startpos, i_len + 1,
                    target.GetHashCode(),
                    false, Segment.Empty, true, true);
            }
        }

        /// <summary>
        /// Possible return values:
        /// 
        /// An empty list if the target is not to be checked:
        ///         1) it's segment.Empty
        ///         2) its final view is empty
        ///         
        /// List&lt;string&gt; containing the duplicate
        /// words:
        ///         if target has no such words, list.Count will be 0
        ///         
        /// firstStart, firstLength: contains the location of the
        /// first duplicated word, or -1
        /// </summary>
        private List<string> checkWords(Segment target, out int firstIndex, out int firstLength, bool isMyTargetLangEnglish)
        {
            // firstIndex stays -1 when no duplicate is found; ProcessSegment only uses the
            // positions when the list is non-empty.
            firstIndex = -1;
            firstLength = 0;
            List<string> badWords = new List<string>();

            if (Segment.Empty.Equals(target) ||
                target.FinalView.PlainText.Length == 0)
            {
                return badWords;       
            }
            
            // BeforeSeparator properties
            int w1 = -1;
            int w1length = 0;

            // WAS properties
            int w2 = -1;
            int w2length = 0;

            // True when the previous word was followed only by spaces. Punctuation or a marker
            // between two words breaks the pair, so "the, the" is not reported.
            bool prevWordPresent = false;
            
            int startPos = 0;
            while (startPos < target.FinalText.Length)
            {
                // Each pass shifts the current word into w1/w1length and starts a new current word
                // at startPos.
                w1 = w2;
                w1length = w2length;
                w2 = startPos;

                // set prevEndOfWord to the end of the current word
                int prevEndOfWord = startPos;
                int currEndPos = prevEndOfWord;
                // A word runs until a space, marker or punctuation character. '-' is tested first
                // because Char.IsPunctuation treats it as punctuation; this keeps "well-known" as
                // one word.
                while (currEndPos < target.FinalText.Length &&
                    (target.FinalText[currEndPos].CharValue =='-' || 
                    (target.FinalText[currEndPos].CharValue!=' ' && !target.FinalText[currEndPos].IsMarker && !Char.IsPunctuation(target.FinalText[currEndPos].CharValue))))
                {
                    currEndPos++;
                }
                w2length = currEndPos - prevEndOfWord;

                // set current start to the start of the next word
                while (currEndPos < target.FinalText.Length &&
                    target.FinalText[currEndPos].CharValue == ' ')
                {
                    currEndPos++;
                }

                // we use currStartPos below
                int currStartPos = currEndPos;
                // Skips any further run of spaces, markers and punctuation. If anything is
                // consumed here, currEndPos moves past currStartPos.
                while (currEndPos < target.FinalText.Length &&
                    (target.FinalText[currEndPos].CharValue == ' ' || target.FinalText[currEndPos].IsMarker || Char.IsPunctuation(target.FinalText[currEndPos].CharValue)))
                {
                    currEndPos++;
                }

                // Equal lengths are required before any text is extracted, which cheaply rules out
                // most pairs.
                if (prevWordPresent && w1length == w2length)
                {
                    string w1text = target.Subsegment(w1, w1length).FinalView.PlainText.ToLower();
                    if (!isMyTargetLangEnglish || w1text != "had")
                    {
                        string w2text = target.Subsegment(w2, w2length).FinalView.PlainText;
                        // The comparison ignores case, so "The the" is reported. Pairs that parse
                        // as Int32, such as "10 10", are skipped.
                        if (String.Compare(w1text, w2text, true) == 0 && !Int32.TryParse(w1text, out _))
                        {
                            // The reported word keeps the first occurrence's original casing.
                            badWords.Add(target.Subsegment(w1, w1length).FinalView.PlainText);
                            if (firstIndex == -1)
                            {
                                firstIndex = w1;
                                firstLength = w1length;
                            }
                        }
                    }
                }

                // Trace for "go go": the first pass reads "go" (0–2) and skips the space to 3. It
                // finds no punctuation, so currStartPos equals currEndPos at 3 and prevWordPresent
                // becomes true. The second pass then compares "go" with "go" and adds it.
                if (currStartPos < target.FinalText.Length)
                {
                    if (currStartPos == currEndPos)
                    {
                        prevWordPresent = true;
                    }
                    else
                    {
                        prevWordPresent = false;
                    }
                }
                startPos = currEndPos;
            }

            return badWords;
        }

        /// <summary>
        /// Joins the words with ", " and removes the trailing separator, so ["is", "the"] gives
        /// "is, the". A null or empty list gives "".
        /// </summary>
        private string concatenateWords(List<string> words)
        {
            if (words == null || words.Count == 0)
            {
                return "";
            }
            StringBuilder builder = new StringBuilder();
            foreach (string s in words)
            {
                builder.Append(s);
                builder.Append(", ");
            }
            builder.Remove(builder.Length - 2, 2);

            return builder.ToString();
        }
    }
}
