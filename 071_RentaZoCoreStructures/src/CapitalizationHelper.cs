/*
 * Classifies the letter case of text into five categories and reapplies a category to a string.
 * The string overload tests all-lowercase, then all-uppercase, then first-letter-only capitals.
 * The segment overload reuses that result, and only then walks the segment's words to detect a
 * capital at the start of every word.
 */
using System;

namespace RentaZo.CoreStructures
{
  public static class CapitalizationHelper
  {
    public enum Capitalization { ALLCAPS, smallcaps, First_cap, All_First_Cap, MiXEdCapS }

    /// <summary>
    /// Gets the capitalization of a range in a segment.
    /// </summary>
    /// <param name="segm">The segment.</param>
    /// <param name="range">The range in the final text.</param>
    /// <returns></returns>
    public static Capitalization GetCapitalization(Segment segm, Bridarix.Utils.IntRange range)
    {
      // Range ends count positions in formatted text, so both are mapped to plain-text positions
      // before slicing.
      int start = segm.FinalView.PlainTextPosFromFormatted(range.Start);
      int end = segm.FinalView.PlainTextPosFromFormatted(range.End);
      string t = segm.FinalView.PlainText.Substring(start, end - start);
      Capitalization res = GetCapitalization(t);
      //smallcaps, ALLCAPS
      if (res == Capitalization.smallcaps || res == Capitalization.ALLCAPS || res == Capitalization.First_cap)
        return res;
      // t is not empty here, since an empty string classifies as smallcaps and has already
      // returned.
      if (!char.IsUpper(t[0]))
        return Capitalization.MiXEdCapS;
        
      AnalyzedSegment analysedSegm = AnalyzedSegment.BuildWords(segm);
      bool all_first_caps = true;
        
      // Only words wholly inside [start, end) are checked: first letter uppercase, later letters
      // lowercase, non-letters ignored. Example: "Hello World" is MiXEdCapS as a string because of
      // the W, but both words pass here, giving All_First_Cap.
      foreach (var w in analysedSegm.Words)
      {
        //first cap
        if (w.Start >= start && (w.Start + w.Length) <= end)
        {
          if (!char.IsUpper(segm.FinalView.PlainText[w.Start]) && char.IsLetter(segm.FinalView.PlainText[w.Start]))
          {
            all_first_caps = false;
            break;
          }
          for (int i = w.Start + 1; i < (w.Start + w.Length); i++)
          {
            if (!char.IsLower(segm.FinalView.PlainText[i]) && char.IsLetter(segm.FinalView.PlainText[i]))
            {
              all_first_caps = false;
              break;
            }
          }
        }
      }
      if (all_first_caps)
        return Capitalization.All_First_Cap;
        
      return Capitalization.MiXEdCapS;
    }

    /// <summary>
    /// Gets the capitalization of a string.
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public static Capitalization GetCapitalization(string t)
    {
      bool res = true;
      foreach (char ch in t)
      {
        if (!char.IsUpper(ch) && char.IsLetter(ch))
        {
          res = false;
          break;
        }
      }
      bool small = true;
      foreach (char ch in t)
      {
        if (!char.IsLower(ch) && char.IsLetter(ch))
        {
          small = false;
          break;
        }
      }
      // Non-letters never clear either flag, so text without letters reports smallcaps, because
      // that check comes first.
      if (small)
        return Capitalization.smallcaps;
      if (res)
        return Capitalization.ALLCAPS;
      // A leading non-letter, as in "(Abc", gives MiXEdCapS.
      bool first = char.IsUpper(t[0]);
      for (int i = 1; i < t.Length; i++)
      {
        if (!char.IsLower(t[i]) && char.IsLetter(t[i]))
        {
          first = false;
          break;
        }
      }
      if (first)
        return Capitalization.First_cap;
      return Capitalization.MiXEdCapS;
    }

    /// <summary>
    /// Null or empty input is returned as is. First_cap uppercases only the first character and
    /// lowercases the rest, while All_First_Cap and MiXEdCapS return the text unchanged.
    /// </summary>
    public static string Format(string t, Capitalization c)
    {
      if (string.IsNullOrEmpty(t))
        return t;
      switch (c)
      {
        case Capitalization.ALLCAPS:
          return t.ToUpperInvariant();
        case Capitalization.smallcaps:
          return t.ToLowerInvariant();
        case Capitalization.First_cap:
          return t[0].ToString().ToUpperInvariant() + t.Substring(1).ToLowerInvariant();
        case Capitalization.All_First_Cap:
          return t;
        case Capitalization.MiXEdCapS:
          return t;
      }
      return t;
    }
  }
}
