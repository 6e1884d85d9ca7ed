using RentaZo.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ImportExport.Transit
{
    internal static class TransitLanguageMapping
    {
        /// <summary>
        /// Fixed results for these .prj codes, checked before the culture-based heuristic.
        /// </summary>
        private static readonly Dictionary<string, string> exceptionMappingsPRJ = 
            new Dictionary<string, string>
            {
                { "1142", "lat" },
                { "1049", "rus" },
                { "2074", "scr" },
                { "1057", "ind" },
                { "2108", "gle" }, // "gai (Irish)"
                { "1035", "fin" },
            };

        private static readonly Dictionary<string, string> exceptionMappingsTXE =
            new Dictionary<string, string>
            {
                { "LAT", "lat" },
                { "RUS", "rus" },
                { "SRL", "scr" },
                { "IND", "ind" },
            };

        /// <summary>
        /// Given a .prj language code, get the rentaZo language code.
        /// </summary>
        /// <param name="prjLangCode">A .prj language code.</param>
        /// <param name="threeLetterWindowsLangName">Location to receive the three-letter Windows
        /// language name for the language being looked up.</param>
        /// <returns>A rentaZo language code suitable for passing to many rentaZo API functions.</returns>
        public static string GetLanguageIsoCodeFromPRJLangCode(string prjLangCode, out string threeLetterWindowsLangName)
        {
            // The code must be numeric, or int.Parse throws; an unknown code throws
            // ApplicationException before any mapping is tried.
            threeLetterWindowsLangName = TransitLanguageMap.GetMSLangCode(int.Parse(prjLangCode));
            if (threeLetterWindowsLangName == null)
            {
                throw new ApplicationException(string.Format("Language code {0} not recognized.", prjLangCode));
            }

            string result;
            if (exceptionMappingsPRJ.TryGetValue(prjLangCode, out result))
                return result;

            return getRentaZoLangCode(int.Parse(prjLangCode));
        }

        /// <summary>
        /// Given a .txe language code, get the rentaZo language code.
        /// </summary>
        /// <param name="threeLetterWindowsLangName">The three-letter Windows language name
        /// to look up.</param>
        /// <returns>A rentaZo language code suitable for passing to many rentaZo API functions.</returns>
        public static string GetLanguageIsoCodeFromTXELangCode(string threeLetterWindowsLangName)
        {
            string result;
            // Keys are case-sensitive, so only these upper-case names are matched here.
            if (exceptionMappingsTXE.TryGetValue(threeLetterWindowsLangName, out result))
                return result;

            int txeLangCode = TransitLanguageMap.GetCultureId(threeLetterWindowsLangName);
            return getRentaZoLangCode(txeLangCode);
        }

        private static string getRentaZoLangCode(int txeLangCode)
        {
            // This basically has to be a heuristics. It takes precedence the two-letter
            // code with the three-letter code, because the three-letter one seems to have been
            // added later to the .prj file format.

            try
            {
                // An unknown culture id throws ArgumentException, which is caught below and gives
                // null.
                var cinfo = new System.Globalization.CultureInfo(txeLangCode);
                string name = cinfo.Name;
                // Tries the full culture name first, then a unique locale match, then the part
                // before the '-', then the ambiguous lookup, and finally a unique match on the
                // base language; the first hit wins.
                var lcode = RentaZo.Languages.LanguageData.GetIsoCode3LetterFromIsoCode2Letter(name);
                if (lcode != null)
                    return lcode;

                var allCodes = RentaZo.Languages.LanguageData.GetAllIsoCode3LetterFromLocale(name);
                if (allCodes.Length == 1)
                    return allCodes[0];

                if (name.Contains("-"))
                {
                    lcode = RentaZo.Languages.LanguageData.GetIsoCode3LetterFromIsoCode2Letter(
                        name.Substring(0, name.IndexOf('-')));
                    if (lcode != null)
                        return lcode;
                }

                lcode = RentaZo.Languages.LanguageData.GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(name);
                if (lcode != null)
                    return lcode;

                if (name.Contains("-"))
                {
                    allCodes = RentaZo.Languages.LanguageData.GetAllIsoCode3LetterFromLocale(
                        name.Substring(0, name.IndexOf('-')));
                    if (allCodes.Length == 1)
                        return allCodes[0];
                }

                return null;
            }
            catch (ArgumentException)
            {
                return null; 
            }
        }
    }
}
