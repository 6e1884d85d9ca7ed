using System;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    /// <summary>
    /// Hunspell codes (en_US) and dictionary file names (en_us.dic) compared by their major language, the part before
    /// the first '_', '-' or '.'. Written from its callers (022 HunspellDictionaryHelper, 160 WebSpellingConfigPage).
    /// </summary>
    public static class HunspellConfigHelper
    {
        public static bool HasSameMajorLang(string hunspellCode, string otherCodeOrFileName)
        {
            return string.Equals(majorLang(hunspellCode), majorLang(otherCodeOrFileName), StringComparison.OrdinalIgnoreCase);
        }

        private static string majorLang(string code)
        {
            if (code == null) return null;
            int ix = code.IndexOfAny(new[] { '_', '-', '.' });
            return ix < 0 ? code : code.Substring(0, ix);
        }
    }
}
