/*
 * Scans a CSV file and lists each distinct value of one column as a language mapping, resolving
 * names to codes against all known languages. It also reports, through an out flag, whether any
 * resulting code is missing from the termbase's language set. The header row is skipped when the
 * settings mark it as one, and each call opens and disposes its own parser, so the file is reread
 * every time.
 */
using Bridarix.Utils;
using RentaZo.Termbase.Common.Server.CsvImport;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.CSV
{
    public class CsvDefaultLanguageMapper
    {
        private Dictionary<string, string> allLanguagesDict;
        private HashSet<string> tbLanguages;

        public string FilePath { get; private set; }

        public CsvParserSettings ParserSettings { get; set; }

        public CsvDefaultLanguageMapper(string filePath, CsvParserSettings csvParserSettings, IEnumerable<string> tbLangCodes)
        {
            FilePath = filePath;
            this.ParserSettings = csvParserSettings;

            IEnumerable<string> allLangCodes = Language.Languages.Select(lang => lang.LangCode);
            allLanguagesDict = LanguageMappingHelper.CreateLangMappingDict(allLangCodes);
            // Case-insensitive comparison, so a termbase code that differs from a resolved code
            // only in letter case still counts as present.
            tbLanguages = new HashSet<string>(tbLangCodes, System.StringComparer.OrdinalIgnoreCase);
        }

        public List<LanguageMapping> GetLanguageMappings(int langColumnIdx, out bool thereAreNewLanguages)
        {
            using (var csvParser = new GeneralCsvParser(FilePath, ParserSettings))
            {
                bool firstLine = true;
                thereAreNewLanguages = false;

                var languageMappings = new List<LanguageMapping>();
                string[] lineFields;
                while (csvParser.ReadNextRow(out lineFields))
                {
                    if (firstLine && ParserSettings.FirstRowIsHeader)
                    {
                        firstLine = false;
                        continue;
                    }
                    // Every data row must have a field at langColumnIdx.
                    string langName = lineFields[langColumnIdx];
                    // Comparison is exact and case-sensitive, so differently cased spellings of a
                    // name become separate mappings; only the first occurrence of each name is
                    // added.
                    if (languageMappings.Where(m => m.CsvLangName == langName).Any())
                    {
                        continue;
                    }
                    // A name with no known code gets an empty code, and the check below then tests
                    // that code like any other.
                    string langCode = allLanguagesDict.TryGetValue(langName, out string code) ? code : "";
                    languageMappings.Add(new LanguageMapping(langName, langCode));
                    if (!tbLanguages.Contains(langCode))
                    {
                        thereAreNewLanguages = true;
                    }
                }
                return languageMappings;
            }
        }

    }
}
