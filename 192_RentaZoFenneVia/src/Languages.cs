using RentaZo.Addins.Common.Utils;

namespace RentaZo.FenneVia
{
    /// <summary>The program's language codes (three letters, an optional region: "eng-US") as the service names them ("en-US").</summary>
    public static class Languages
    {
        /// <summary>The service's code of a language; with <paramref name="languageOnly"/> without its region ("en"), as the
        /// service's language list names them.</summary>
        public static string GetSupportedCode(string code, bool languageOnly)
        {
            var parts = code.Split('-');
            var language = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(parts[0]) ?? parts[0];
            return languageOnly || parts.Length == 1 ? language : language + "-" + parts[1];
        }
    }
}
