using System.Collections.Generic;
using System.Text;

namespace Bridarix.Utils
{
  /// <summary>
  /// Composes conjoining Hangul jamo into precomposed syllables (the Unicode composition rules).
  /// </summary>
  public static class Hangul
  {
    private const int SBase = 0xAC00, LBase = 0x1100, VBase = 0x1161, TBase = 0x11A7;
    private const int LCount = 19, VCount = 21, TCount = 28, SCount = LCount * VCount * TCount;

    public static bool HasJamo(string text)
    {
      foreach (char c in text)
        if (c >= 0x1100 && c <= 0x11FF)
          return true;
      return false;
    }

    /// <summary>
    /// Returns the composed text; <paramref name="matches"/> gets, for each char of the input, the
    /// index of the char of the result it went into.
    /// </summary>
    public static string Compose(string text, List<int> matches)
    {
      StringBuilder sb = new StringBuilder(text.Length);
      foreach (char c in text)
      {
        int last = sb.Length - 1;
        if (last >= 0)
        {
          int lIndex = sb[last] - LBase, vIndex = c - VBase, sIndex = sb[last] - SBase, tIndex = c - TBase;
          if (lIndex >= 0 && lIndex < LCount && vIndex >= 0 && vIndex < VCount)
          {
            sb[last] = (char)(SBase + (lIndex * VCount + vIndex) * TCount);
            matches.Add(last);
            continue;
          }
          if (sIndex >= 0 && sIndex < SCount && sIndex % TCount == 0 && tIndex > 0 && tIndex < TCount)
          {
            sb[last] = (char)(sb[last] + tIndex);
            matches.Add(last);
            continue;
          }
        }
        sb.Append(c);
        matches.Add(sb.Length - 1);
      }
      return sb.ToString();
    }
  }
}
