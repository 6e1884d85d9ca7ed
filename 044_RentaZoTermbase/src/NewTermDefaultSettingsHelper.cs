using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
  /// <summary>
  /// Gives a new term the termbase's defaults for its language (case sensitivity, prefix matching).
  /// (In no part of the first commit: written from 209's TBDirectEditControl, which calls it for terms typed into the grid.)
  /// </summary>
  public static class NewTermDefaultSettingsHelper
  {
    /// <summary>
    /// A language without defaults leaves the term as it is.
    /// </summary>
    public static void SetDefaultSettingsForNewTerm(List<LanguageSettings> languageNewDefaultOptions, TBTerm term, string language)
    {
      if (languageNewDefaultOptions == null || term == null)
      {
        return;
      }
      LanguageSettings settings = languageNewDefaultOptions.Find(f => f.languageID == language);
      if (settings == null)
      {
        return;
      }
      term.CaseSense = settings.CaseSensitivity;
      term.PartialMatch = settings.PrefixMatching;
    }
  }
}
