/*
 * Compares how many words in the source and target segments are written in all capitals and how
 * many only start with a capital letter, and adds one warning when either count differs. Each
 * segment is split into words first, and each word is classified from its slice of the segment
 * text. A word counts as all capitals only if it has more than one character and every character
 * is uppercase. Otherwise it counts as capitalized when its first character is uppercase.
 */
using System.Text;
using RentaZo.Common.Interfaces;
using RentaZo.Common;
using System.Reflection;

namespace RentaZo.QA
{
    internal class QACapitalizedWordsChecker : QACheckerBase
    {
        public QACapitalizedWordsChecker(int providerId) : base(providerId)
        {
        }

        public override bool Enabled
        {
            get
            {
                return QAModule.QAConfiguration != null && QAModule.QAConfiguration.CheckNumberOfCapitalizedWords;
            }
        }


        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            if (!QAModule.QAConfiguration.CheckNumberOfCapitalizedWords)
                return;
            Segment src = (Segment)source;
            Segment tgt = (Segment)target;
            // An empty target produces no warning, even when the source has capitalized words. The
            // source is not checked for emptiness.
            if (tgt.IsTextEmpty()) return;
            int sourceCount = 0, targetCount = 0, sourceCapsCount = 0, targetCapsCount = 0;
            src.BuildWords();
            foreach (Word w in src.Words)
            {
                // Word.Start is treated as 1-based, so the slice begins at Start - 1. For "NASA Is
                // big", "NASA" adds to the caps count and "Is" adds to the capitalized count.
                if (isFullCapital(src.Text.Substring(w.Start - 1, w.Length)))
                {
                    // caps
                    sourceCapsCount++;
                }
                else {
                    // A mixed word such as "ABc" or "A1" fails the all-capitals test and lands
                    // here, so it is counted as capitalized.
                    if(char.IsUpper(src.Text[w.Start-1]))
                    {
                        sourceCount++;
                    }
                }
            }
            tgt.BuildWords();
            foreach (Word w in tgt.Words)
            {
                if (isFullCapital(tgt.Text.Substring(w.Start - 1, w.Length)))
                {
                    // caps
                    targetCapsCount++;
                }
                else
                {
                    if (char.IsUpper(tgt.Text[w.Start - 1]))
                    {
                        targetCount++;
                    }
                }
            }

            if ((sourceCount != targetCount) || (sourceCapsCount != targetCapsCount))
            {
                string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QACapitalizedWordsChecker.Warning");
                // Capitalized Words
                warnings.Add(new SegmentInfo(ProviderId, 5, msg, true, true, tgt.Id, trDocName));
            }
        }

        private bool isFullCapital(string s)
        {
            // A single uppercase letter such as "I" returns false, so it counts as capitalized
            // rather than all capitals.
            if (s.Length == 1) return false;
            foreach (char c in s)
                if (!char.IsUpper(c))
                    return false;
            return true;
        }
    }
}
