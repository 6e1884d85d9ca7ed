/*
 * Cuts a string to the span given by an IntRange's start and length.
 */
namespace Bridarix.Utils
{
public static class IntRangeExtensions
{
  public static string Substring(this string s, IntRange range)
  {
    // Throws ArgumentOutOfRangeException when the range falls outside the string.
    return s.Substring(range.Start, range.Length);
  }
}
}
