using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Finds web and mail addresses in a segment; with performOnOriginalView the original view of a
    /// change-tracked segment is searched.
    /// </summary>
    public static class URLRecognizer
    {
        private static readonly Regex urlRegex = new Regex(
            @"\b(?:(?:https?|ftp)://|www\.)[^\s<>""]+[^\s<>"".,;:!?)\]}']|\b[\w.+-]+@[\w-]+(?:\.[\w-]+)+\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static URLHit[] Lookup(Segment segment, bool performOnOriginalView)
        {
            return ChangeTrackedLookupExecuter.Instance.Lookup(segment, lookup, performOnOriginalView);
        }

        private static List<URLHit> lookup(Segment segment)
        {
            var hits = new List<URLHit>();
            foreach (Match m in urlRegex.Matches(segment.FinalView.PlainText))
            {
                IntRange range = segment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(m.Index, m.Length));
                Segment subsegment = segment.Subsegment(range.Start, range.Length);
                hits.Add(new URLHit(subsegment, subsegment, (CharIndex)range.Start, range.Length));
            }
            return hits;
        }
    }
}
