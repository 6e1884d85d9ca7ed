/*
 * Scans one CSV column for distinct language names, pairs each with a language code looked up by
 * that name, and reports whether any code is absent from the termbase's languages. The constructor
 * builds both lookups once, and each GetLanguageMappings call opens and rereads the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CellBased.Import.Csv.Qterm
{
	public class CsvDefaultLanguageMapper
	{
		// all languages from the Languages.dll
		private readonly Dictionary<string, string> allLanguagesDict;
		// only languages from tb
		private readonly HashSet<string> tbLanguages;

		public string FilePath { get; private set; }

		public CsvParserSettings ParserSettings { get; set; }

		public CsvDefaultLanguageMapper(string filePath, CsvParserSettings csvParserSettings, IEnumerable<string> tbLangCodes)
		{
			FilePath = filePath;
			ParserSettings = csvParserSettings;

			var allLanguageCodes = Language.Languages.Select(lang => lang.LangCode);
			allLanguagesDict = LanguageMappingHelper.CreateLangMappingDict(allLanguageCodes);
			// Codes are matched ignoring case, so a code that differs only in letter case still
			// counts as a termbase language.
			tbLanguages = new HashSet<string>(tbLangCodes, StringComparer.OrdinalIgnoreCase);
		}

		public List<LanguageMapping> GetLanguageMappings(int langColumnIdx, out bool thereAreNewLanguages)
		{
			using (var stream = new GeneralCsvParser(FilePath, ParserSettings))
			{
				bool isFirstRow = true;
				thereAreNewLanguages = false;

				List<LanguageMapping> mappings = new List<LanguageMapping>();

				while (stream.ReadNextRow(out string[] row))
				{
					// check for header
					if (isFirstRow && ParserSettings.FirstRowIsHeader)
					{
						isFirstRow = false;
						continue;
					}

					string langName = row[langColumnIdx];

					// Names are compared exactly, so "English" twice gives one mapping but
					// "english" adds a second; a name the lookup does not know gets an empty code.
					if (!mappings.Where(m => m.CsvLangName == langName).Any())
					{
						string mtLangCode = allLanguagesDict.TryGetValue(langName, out var value) ? value : "";

						mappings.Add(new LanguageMapping(langName, mtLangCode));

						if (!tbLanguages.Contains(mtLangCode))
						{
							thereAreNewLanguages = true;
						}
					}
				}

				return mappings;
			}
		}
	}
}
