/*
 * Decides whether a source segment counts as identical to its target, optionally requiring real
 * words and optionally ignoring formatting.
 */
using System.Text.RegularExpressions;

namespace RentaZo.CoreStructures
{
  public static class ConfirmChecker
  {
    static Regex containsLetterRegex = new Regex(@".*\p{L}.*");
    static Regex containsDigitRegex = new Regex(@".*\d.*");

    public static bool SourceEqualTarget(Segment s, Segment t, bool contentWords, bool ignoreFormatting)
    {
      // A length mismatch rules out equality in either comparison mode.
      if (s.FinalText.Length != t.FinalText.Length)
        return false;
      // With contentWords, the source needs at least one word with a letter and no digit, such as
      // "abc" but not "A4"; otherwise the result is false.
      if (contentWords)
      {
        AnalyzedSegment analysedSegm = AnalyzedSegment.BuildWords(s);
        bool atLeastOneContentWord = false;
        foreach (var w in analysedSegm.Words)
        {
          string str = s.FinalView.PlainText.Substring(w.Start, w.Length);
          if (!containsDigitRegex.IsMatch(str) && containsLetterRegex.IsMatch(str))
          {
            atLeastOneContentWord = true;
            break;
          }
        }
        if (!atLeastOneContentWord)
          return false;
      }

      // The plain-text comparison drops formatting; otherwise the whole segments are compared.
      if (ignoreFormatting)
        return string.Equals(s.FinalView.PlainText, t.FinalView.PlainText, System.StringComparison.InvariantCulture);
      else
        return s.Equals(t);
    }
  }
}
