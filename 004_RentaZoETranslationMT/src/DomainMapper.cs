/*
 * Maps eTranslation domain codes to readable descriptions through one static table, and returns
 * the code itself when the table has no entry for it.
 */
using System.Collections.Generic;

namespace RentaZo.ETranslationMT
{
    internal class DomainMapper
    {
        public static Dictionary<string,string> Domains = new Dictionary<string, string>()
        {
            {"SPD",  "EU Formal Language."},
            {"GEN",  "General Text."},
            {"PUBHEALTH",  "Public Health"},
            {"ECJ",  "Court of Justice Case Law"},
            {"BUBA-NMTTEST",  "Deutsche Bundesbank"},
            {"BERCY",  "Ministère des Finances (France)"},
            {"ECB",  "Finance"},
            {"FIVK",  "Valtioneuvoston Kanslia"},
            {"EUROPEANA",  "Cultural"},
            {"IPO",  "IP Case Law"}
        };

        public static string GetDescriptionOfDomainCode(string code)
        {
            // The lookup is case-sensitive, so "gen" comes back as "gen"; a null code makes
            // ContainsKey throw ArgumentNullException.
            if (Domains.ContainsKey(code))
            {
                return Domains[code];
            }
            return code;
        }
    }
}
