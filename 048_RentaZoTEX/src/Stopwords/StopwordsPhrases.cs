/*
 * Finds multi-word terms (a term whose trimmed text still contains a space), filters them out of
 * term lists, and warns the user in a localized message box. A caller can test terms with
 * HasPhrasesInTerms, strip the phrases with RemovePhrasesFromTerms, then call
 * DisplayStopwordPhraseWarning.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.TEX.Stopwords;

public static class StopwordsPhrases
{
    public enum AddedStopwordSource
    {
        TEXSelected,
        TEXDropped,
        Dialog
    }

    public static bool HasPhrasesInTerms(params string[] terms)
    {
        return terms.Any(term => isPhrase(term));
    }

    public static string[] RemovePhrasesFromTerms(params string[] terms)
    {
        return terms.Where(term => !isPhrase(term)).ToArray();
    }

    public static void DisplayStopwordPhraseWarning(AddedStopwordSource source, bool multipleTerms = false)
    {
        string sourceResName = source.ToString();
        if (source == AddedStopwordSource.TEXSelected)
        {
            // Only TEXSelected gets a suffix. For example, TEXSelected with multipleTerms true
            // reads StopwordsPhrases.TEXSelectedMultiple.Text, while Dialog reads
            // StopwordsPhrases.Dialog.Text and ignores multipleTerms.
            sourceResName += multipleTerms ? "Multiple" : "Single";
        }

        string title = RentaZoResourceManager.Instance.GetString("StopwordsPhrases.Caption");
        string text = RentaZoResourceManager.Instance.GetString($"StopwordsPhrases.{sourceResName}.Text");
        MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    private static bool isPhrase(string term)
    {
        // Trimming first means " word " is not a phrase, while "two words" is. Only the space
        // character counts, so a tab between words does not.
        return term.Trim().Contains(" ");
    }
}
