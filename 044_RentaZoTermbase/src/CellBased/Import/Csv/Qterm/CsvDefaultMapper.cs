/*
 * Suggests how each column of a CSV termbase import maps to entry IDs, terms, language
 * definitions, language names or metadata, and collects preview rows. A factory picks single-line
 * or multi-line mode. GetMappings opens the file once and sends each header cell through
 * MapHeader, which falls back to MapCustomMeta for custom metas and language-named columns. Across
 * the header cells it carries a suggested meta level and a flag saying whether the latest language
 * column is imported. In multi-line mode it keeps reading data rows and adds each distinct value
 * of the language column as a language mapping, resolving names through case-insensitive
 * dictionaries built by LanguageMappingHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;

namespace RentaZo.Termbase.CellBased.Import.Csv.Qterm
{
	public class CsvDefaultMapper
	{
		/// <summary>
		/// Passing null for allLanguages leaves allLanguagesDict null, which turns off mapping
		/// headers to languages outside the termbase.
		/// </summary>
		protected CsvDefaultMapper(string filePath, CsvParserSettings csvParserSettings, bool isMultilineCsv, List<ColumnMappingOption> mappingOptions, IEnumerable<string> tbLanguages,
			IEnumerable<string> allLanguages, int previewLineNum)
		{
			this.filePath = filePath;
			this.parserSettings = csvParserSettings;
			this.isMultilineCsv = isMultilineCsv;
			this.columnMappingOptions = mappingOptions;
			this.previewLineNum = previewLineNum;

			// Case-insensitive set of termbase codes, checked against codes resolved from
			// language-column values while scanning multi-line rows.
			this.tbLanguages = new HashSet<string>(tbLanguages, StringComparer.OrdinalIgnoreCase);
			this.tbLanguagesDict = LanguageMappingHelper.CreateLangMappingDict(tbLanguages);
			this.allLanguagesDict = allLanguages == null ? null : LanguageMappingHelper.CreateLangMappingDict(allLanguages);
			this.knownLanguagesDict = LanguageMappingHelper.CreateLangMappingDict(AllLangCodes);
		}

		/// <summary>
		/// With allowNewLanguages false, headers naming languages outside the termbase are never
		/// mapped, only reported as NotImported when the platform knows them.
		/// </summary>
		public static CsvDefaultMapper CreateSinglLineMapper(string filePath, CsvParserSettings csvParserSettings, List<ColumnMappingOption> mappingOptions, IEnumerable<string> tbLangCodes, int previewLineNum, bool allowNewLanguages)
		{
			return new CsvDefaultMapper(filePath, csvParserSettings, false, mappingOptions, tbLangCodes, allowNewLanguages ? AllLangCodes : null, previewLineNum);
		}

		/// <summary>
		/// Always allows every platform language, because in multi-line files languages come from
		/// row values and are resolved through allLanguagesDict during the row scan.
		/// </summary>
		public static CsvDefaultMapper CreateMultiLineMapper(string filePath, CsvParserSettings csvParserSettings, List<ColumnMappingOption> mappingOptions, IEnumerable<string> tbLangCodes, int previewLineNum)
		{
			return new CsvDefaultMapper(filePath, csvParserSettings, true, mappingOptions, tbLangCodes, AllLangCodes, previewLineNum);
		}

		/// <summary>
		/// Re-evaluated on each access, enumerating Language.Languages anew.
		/// </summary>
		private static IEnumerable<string> AllLangCodes
		{
			get { return Language.Languages.Select(lang => lang.LangCode); }
		}

		/// <summary>
		/// Returns one mapping per header cell in column order, and previewData holds the first
		/// previewLineNum rows with the header counted. thereAreNewLanguges stays null when no
		/// language column is mapped, unless a header already named a new language; otherwise it
		/// ends false or true.
		/// </summary>
		public List<ColumnMapping> GetMappings(out string[][] previewData, out bool? thereAreNewLanguges)
		{
			var mappings = new List<ColumnMapping>();
			thereAreNewLanguges = null;
			using (var parser = new GeneralCsvParser(filePath, parserSettings))
			{
                var termFound = false;
				var lineCounter = 0;
				int langColIdx = -1;

				ColumnMapping langColMapping = null;
				var previewLines = new List<string[]>();
				string[] rowCells;
				// Rows past the preview are read only while termFound is false. Single-line files
				// stop once the preview is filled, and multi-line files with a language column are
				// read to the end. E.g. previewLineNum 5 in a single-line file reads six rows and
				// breaks on the sixth.
				while (parser.ReadNextRow(out rowCells))
				{
					lineCounter++;
					if (lineCounter <= previewLineNum)
					{
						previewLines.Add(rowCells);
					}
					else if (termFound)
						break;

					if (lineCounter == 1)
					{
						// False once the latest language or definition column names an excluded
						// language; term_info and term-level metas that follow then become not
						// imported.
						var currentLangIsImported = true;
						// Suggested level for X_ custom metas; it starts at entry level and each
						// mapped column may move it through GetNextSuggestedMetaLevel.
						var currentMetaLevel = TBMetaLevel.Entry;
						foreach (var cell in rowCells)
						{
							// Without a header row, every column starts unmapped, no language
							// column is found and scanning ends at the first row.
							if (!parserSettings.FirstRowIsHeader)
							{
								mappings.Add(ColumnMapping.CreateMappingForNotImported(null));
								continue;
							}

							LanguageMapResult? languageMapResult;
							var columnMapping = MapHeader(cell, currentMetaLevel, currentLangIsImported, out languageMapResult);
							// Only headers recognised as language names change the flag; other
							// headers leave it as it was.
							if (languageMapResult.HasValue)
							{
								currentLangIsImported = languageMapResult != LanguageMapResult.NotImported;
								if (languageMapResult == LanguageMapResult.New)
								{
									thereAreNewLanguges = true;
								}
							}
							mappings.Add(columnMapping);
							currentMetaLevel = GetNextSuggestedMetaLevel(columnMapping, currentMetaLevel, isMultilineCsv);
						}

						if (!isMultilineCsv)
							termFound = true;

						// Only the first mapped Language column is used for the row scan.
						langColMapping = mappings.FirstOrDefault(m => m.MappingState == ColumnMappingState.Mapped && m.SelectedMappingOption.MappingType == ColumnMappingType.Language);
						if (langColMapping == null)
						{
							//Cannot map csvs without langs
							termFound = true;
						}
						else
						{
							langColIdx = mappings.IndexOf(langColMapping);
							// Becomes false only if no header already reported a new language.
							thereAreNewLanguges = thereAreNewLanguges ?? false;
						}
					}
					else if (!termFound) //line is a new term
					{
						// langColIdx is always set when this branch runs, because a missing
						// language column marks termFound at the header row.
						var langName = rowCells[langColIdx];
						// Values are compared case-sensitively with CsvLangName, so each distinct
						// spelling is added once; names missing from allLanguagesDict are still
						// added, with an empty code.
						if (!langColMapping.LanguageMappings.Any(m => m.CsvLangName == langName))
						{
							var langCode = allLanguagesDict.TryGetValue(langName, out var foundLang) ? foundLang : "";
							langColMapping.LanguageMappings.Add(new LanguageMapping(langName, langCode));
							if (!tbLanguages.Contains(langCode))
							{
								thereAreNewLanguges = true;
							}
						}
					}
				}
				previewData = previewLines.ToArray();
				return mappings;
			}
		}


		/// <summary>
		/// Unmapped columns never move the suggested level.
		/// </summary>
		private TBMetaLevel GetNextSuggestedMetaLevel(ColumnMapping currentMapping, TBMetaLevel currentMetaLevel, bool isMultiline)
		{
			if (currentMapping.MappingState != ColumnMappingState.Mapped)
				return currentMetaLevel;
			return isMultiline ? GetNextMultiLineSuggestedMetaLevel(currentMapping.SelectedMappingOption.MappingType, currentMetaLevel) : GetNextSingleLineSuggestedMetaLevel(currentMapping.SelectedMappingOption.MappingType, currentMetaLevel);
		}

		/// <summary>
		/// A Term or Language column moves later custom metas to term level, and a language
		/// definition moves them to language level; other types keep the level. E.g. columns
		/// Language, X_Note look up Note at term level.
		/// </summary>
		private static TBMetaLevel GetNextMultiLineSuggestedMetaLevel(ColumnMappingType mappingType, TBMetaLevel currentMetaLevel)
		{
			switch (mappingType)
			{
				case ColumnMappingType.EntryId:
					return currentMetaLevel;
				case ColumnMappingType.Term:
					return TBMetaLevel.Term;
				case ColumnMappingType.TermInfo:
					return currentMetaLevel;
				case ColumnMappingType.LanguageDef:
					return TBMetaLevel.Language;
				case ColumnMappingType.Language:
					return TBMetaLevel.Term;
				case ColumnMappingType.Meta:
					return currentMetaLevel;
				default:
					throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
			}
		}

		/// <summary>
		/// Same rules as multi-line, except that a Language column keeps the current level.
		/// </summary>
		private static TBMetaLevel GetNextSingleLineSuggestedMetaLevel(ColumnMappingType mappingType, TBMetaLevel currentMetaLevel)
		{
			switch (mappingType)
			{
				case ColumnMappingType.EntryId:
					return currentMetaLevel;
				case ColumnMappingType.Term:
					return TBMetaLevel.Term;
				case ColumnMappingType.TermInfo:
					return currentMetaLevel;
				case ColumnMappingType.LanguageDef:
					return TBMetaLevel.Language;
				case ColumnMappingType.Language:
				case ColumnMappingType.Meta:
					return currentMetaLevel;
				default:
					throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
			}
		}

		/// <summary>
		/// Matches the lower-cased header against fixed names. Entry-level metas ignore the
		/// language flag, while term_info and term-level metas become not imported after an
		/// excluded language. term and language_definition columns get no language code here, and
		/// any other header goes to MapCustomMeta.
		/// </summary>
		private ColumnMapping MapHeader(string csvHeaderText, TBMetaLevel suggestedMetaLevel, bool isCurrentLangImported, out LanguageMapResult? languageMapResult)
		{
			languageMapResult = null;
			var headerTextLower = csvHeaderText.ToLower();

			switch (headerTextLower)
			{
				case "entry_id": return ColumnMapping.CreateMappingForEntryId(csvHeaderText);
				case "term_info": return isCurrentLangImported ? ColumnMapping.CreateMappingForTermInfo(csvHeaderText) : ColumnMapping.CreateMappingForNotImported(csvHeaderText);

				case "entry_subject":
				case "subject": return FindAndWrapMetaMappingOption(csvHeaderText, "Subject", TBMetaLevel.Entry);
				case "entry_domain":
				case "domain": return FindAndWrapMetaMappingOption(csvHeaderText, "Domain", TBMetaLevel.Entry);
				case "entry_client":
				case "client":
				case "entry_clientid": return FindAndWrapMetaMappingOption(csvHeaderText, "Client", TBMetaLevel.Entry);
				case "entry_project":
				case "project":
				case "entry_projectid": return FindAndWrapMetaMappingOption(csvHeaderText, "Project", TBMetaLevel.Entry);
				case "entry_created": return FindAndWrapMetaMappingOption(csvHeaderText, "CreateTime", TBMetaLevel.Entry);
				case "entry_creator": return FindAndWrapMetaMappingOption(csvHeaderText, "Creator", TBMetaLevel.Entry);
				case "entry_lastmodified": return FindAndWrapMetaMappingOption(csvHeaderText, "LastModified", TBMetaLevel.Entry);
				case "entry_modifier": return FindAndWrapMetaMappingOption(csvHeaderText, "Modifier", TBMetaLevel.Entry);
				case "entry_note": return FindAndWrapMetaMappingOption(csvHeaderText, "Note", TBMetaLevel.Entry);
				case "entry_image": return FindAndWrapMetaMappingOption(csvHeaderText, "Image", TBMetaLevel.Entry);
				case "entry_imagecaption": return FindAndWrapMetaMappingOption(csvHeaderText, "ImageCaption", TBMetaLevel.Entry);

				case "term_prefixmatching": return FindAndWrapMetaMappingOption(csvHeaderText, "PartialTreshold", TBMetaLevel.Term, isCurrentLangImported);
				case "term_casesensitivity": return FindAndWrapMetaMappingOption(csvHeaderText, "CaseSense", TBMetaLevel.Term, isCurrentLangImported);
				case "term_partofspeech": return FindAndWrapMetaMappingOption(csvHeaderText, "GrammarPartOfSpeech", TBMetaLevel.Term, isCurrentLangImported);
				case "term_gender": return FindAndWrapMetaMappingOption(csvHeaderText, "GrammarGender", TBMetaLevel.Term, isCurrentLangImported);
				case "term_number": return FindAndWrapMetaMappingOption(csvHeaderText, "GrammarNumber", TBMetaLevel.Term, isCurrentLangImported);
				case "term_forbidden": return FindAndWrapMetaMappingOption(csvHeaderText, "Forbidden", TBMetaLevel.Term, isCurrentLangImported);
				case "term_example": return FindAndWrapMetaMappingOption(csvHeaderText, "Example", TBMetaLevel.Term, isCurrentLangImported);

                case "language": return ColumnMapping.CreateMappingForLanguage(csvHeaderText);
				case "term": return ColumnMapping.CreateMappingForTerm(csvHeaderText, null);
				case "language_definition":
				case "def": return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, null);

				default: return MapCustomMeta(csvHeaderText, suggestedMetaLevel, isCurrentLangImported, out languageMapResult);
			}
		}

		/// <summary>
		/// Tries X_ custom metas, then name_def definition columns, then plain language-name term
		/// columns; each language lookup checks termbase languages, then addable languages, then
		/// all known ones.
		/// </summary>
		private ColumnMapping MapCustomMeta(string csvHeaderText, TBMetaLevel suggestedMetaLevel, bool isCurrentLangImported, out LanguageMapResult? languageMapResult)
		{
			//X_ prefixed meta columns are custom values for current meta level, eg. X_Colour from rentazo col's should become Colour custom meta
			languageMapResult = null;

			string headerTextLower = csvHeaderText.ToLower();
			string langCode;

			if (headerTextLower.StartsWith("x_"))
			{
				// The name keeps the header's casing after the two-character prefix and must equal
				// an option's meta name exactly, since == compares case-sensitively.
				string metaName = csvHeaderText.Substring(2);
				return FindAndWrapMetaMappingOption(csvHeaderText, metaName, suggestedMetaLevel, isCurrentLangImported);
			}

			//Language definition columns, has "_def" suffix for qterm
			if (headerTextLower.EndsWith("_def"))
			{
				// Strips the four-character suffix, so Name_def looks up Name, case-insensitively
				// by header-style name or by code.
				string langText = csvHeaderText.Substring(0, csvHeaderText.Length - 4);
				if (tbLanguagesDict.TryGetValue(langText, out langCode))
				{
					languageMapResult = LanguageMapResult.Found;
					return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, langCode);
				}

				if (allLanguagesDict != null && allLanguagesDict.TryGetValue(langText, out langCode))
				{
					languageMapResult = LanguageMapResult.New;
					return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, langCode);
				}

				// A known language found in neither dictionary reports NotImported, so the
				// term-level columns after it are excluded; an unknown name reports nothing.
				if (knownLanguagesDict.ContainsKey(langText))
				{
					languageMapResult = LanguageMapResult.NotImported;
				}
				return ColumnMapping.CreateMappingForNotImported(csvHeaderText);
			}

			// A header that is itself a language name or code becomes that language's term column,
			// using the same three-step lookup.
			if (tbLanguagesDict.TryGetValue(csvHeaderText, out langCode))
			{
				languageMapResult = LanguageMapResult.Found;
				return ColumnMapping.CreateMappingForTerm(csvHeaderText, langCode);
			}
			if (allLanguagesDict != null && allLanguagesDict.TryGetValue(csvHeaderText, out langCode))
			{
				languageMapResult = LanguageMapResult.New;
				return ColumnMapping.CreateMappingForTerm(csvHeaderText, langCode);
			}
			if (knownLanguagesDict.ContainsKey(csvHeaderText))
			{
				languageMapResult = LanguageMapResult.NotImported;
			}

			return ColumnMapping.CreateMappingForNotImported(csvHeaderText);
		}

		/// <summary>
		/// When several meta options share the name, the one at the suggested level wins, and if
		/// none is at that level the column is not imported; a single option is used whatever its
		/// level.
		/// </summary>
		private ColumnMapping FindAndWrapMetaMappingOption(string headerText, string metaName, TBMetaLevel suggestedMetaLevel, bool isCurrentLangImported = true)
		{
			// If the language is not imported, then we can't map to Lang or Term metas.
			if (isCurrentLangImported == false && (suggestedMetaLevel == TBMetaLevel.Term || suggestedMetaLevel == TBMetaLevel.Language))
				return ColumnMapping.CreateMappingForNotImported(headerText);
			var foundMetaOptions = columnMappingOptions.Where(mo => mo.MappingType == ColumnMappingType.Meta && mo.Meta.Name == metaName).ToList();
			var mapping = foundMetaOptions.Count <= 1 ? foundMetaOptions.FirstOrDefault() : foundMetaOptions.FirstOrDefault(mo => mo.Meta.Level == suggestedMetaLevel);
			if (mapping == null)
				return ColumnMapping.CreateMappingForNotImported(headerText);
			return ColumnMapping.CreateMappingForMeta(headerText, mapping.Meta);
		}

		/// <summary>
		/// NotImported means a recognised language that is neither in the termbase nor allowed to
		/// be added; Found is a termbase language and New an addable one.
		/// </summary>
		private enum LanguageMapResult
		{
			NotImported,
			Found,
			New
		}

		private readonly string filePath;
		private readonly CsvParserSettings parserSettings;
		private readonly bool isMultilineCsv;
		private readonly List<ColumnMappingOption> columnMappingOptions;
		//all languages as langName --> tb langCode
		private readonly Dictionary<string, string> tbLanguagesDict;
		//all languages as langName --> rentaZo lang
		private readonly Dictionary<string, string> allLanguagesDict;
		/// <summary>
		/// Every platform language, keyed by header-style name and by code; used only to recognise
		/// excluded languages.
		/// </summary>
		private readonly Dictionary<string, string> knownLanguagesDict;

		private readonly HashSet<string> tbLanguages;
		/// <summary>
		/// Number of rows, header included, copied to previewData.
		/// </summary>
		private readonly int previewLineNum;
	}
}
