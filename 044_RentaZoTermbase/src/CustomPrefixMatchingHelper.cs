/*
 * Wraps the custom prefix matching calls of TermBaseFactoryProvider.Factory so that a language
 * without support passes through unchanged. For such a language, parsing returns the text as is
 * with no boundaries, and validation succeeds.
 */
using RentaZo.Termbase.General;
using RentaZo.Termbase.Common;


namespace RentaZo.Termbase
{
  public static class CustomPrefixMatchingHelper
  {
    public static bool IsLanguageSupported(string language)
    {
      return TermBaseFactoryProvider.Factory.IsCustomPrefixAvailable(language);
    }


    public static bool TryParseWildcards(string wildText, string language, out string cleanText, out int[] prefixBoundaries)
    {
      cleanText = wildText;
      prefixBoundaries = null;
      if (!IsLanguageSupported(language))
      {
        // Success with cleanText equal to the input and null boundaries.
        return true;
      }
      return TermBaseFactoryProvider.Factory.TryParseCPMWildCards(wildText, language, ref cleanText, ref prefixBoundaries);
    }


    public static bool ValidatePrefixBoundaries(string cleanText, string language, int[] prefixBoundaries)
    {
      // Null or empty boundaries need no check, whatever the language.
      if (!IsLanguageSupported(language) || prefixBoundaries == null || prefixBoundaries.Length == 0)
      {
        return true;
      }
      return TermBaseFactoryProvider.Factory.ValidatePrefixBoundaries(cleanText, language, prefixBoundaries);
    }
  }
}
