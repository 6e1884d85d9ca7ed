using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.Termbase.CSV
{
	/// <summary>
	/// Builds entries from files where each row is one whole entry, with terms, definitions and
	/// metas in columns per language.
	/// </summary>
	public class TBEntryBuilderForSingleLineCsv : TBEntryBuilderBase
	{
		public TBEntryBuilderForSingleLineCsv(List<TBMetaDefinition> tbMetaDefs, string imageDirPath,
			List<TBMetaWithValue> defMetaValues, List<string> tbLangCodes, bool allowAddNewLanguages, TBImportReport report)
			: base(tbMetaDefs, imageDirPath, defMetaValues, tbLangCodes, allowAddNewLanguages, report) {
			// An entry must exist before the first column arrives, because AddNextColumn writes
			// into it directly.
			startNewEntry();
		}

		public override void AddNextColumn(ColumnMappingOption mappedTo, string value) {
			//skip empty cells (unless the mapping is Definition when an empty cell IS a valid value or the mapping is a custom meta)
			if (string.IsNullOrEmpty(value) && mappedTo.MappingType != ColumnMappingType.Definition && !MappedToCustomStringMeta(mappedTo)) {
				//if the Termbase Term column is "None" we need to do another thing
				if (mappedTo.MappingType == ColumnMappingType.Term) {
					// Clearing the term keeps the term info and term metas that follow from
					// attaching to the previous term.
					currentTerm = null;
				}
				return;
			}

			int intValue;

			switch (mappedTo.MappingType) {
				case ColumnMappingType.EntryID:
					if (int.TryParse(value, out intValue)) {
						//not very efficient, but termbase engine needs some larger interventions
						currentParsedEntry.Entry = currentParsedEntry.Entry.CloneWithID(intValue);
					} else {
						report.CollectLogEntry(TBImportErrorCode.InvalidNumberOrNumberMissing, "EntryID", value, TBImportLogLevel.Error);
						// The entry is still built and returned, but it is flagged as failed to
						// parse.
						currentParsedEntry.NoParsingError = false;
					}
					break;

				case ColumnMappingType.Term:
					if (currentLangItem == null || currentLangItem.Language != mappedTo.LangCode) {
						TBItem lang = currentParsedEntry.Entry.Languages.WhereLanguage(l => l.Key == mappedTo.LangCode)
							.Select(l => l.Value).FirstOrDefault();
						if (lang != null) {
							currentLangItem = lang;
						} else {
							bool isNewTermLanguage;
							if (IsAllowedToAddLanguage(mappedTo.LangCode, out isNewTermLanguage)) {
								startOrJoinLanguage(mappedTo.LangCode);
							} else {
								currentLangItem = null;
								currentTerm = null;
							}
						}
					}

					//the same language should come after each other in adjacent columns is the information is partitioned among more columns
					if (currentLangItem != null && !string.IsNullOrEmpty(value)) {     // do not set the same started language if we should not in join()
						currentTerm = new TBTerm(value);
						SetDefaultValuesForCurrentTerm();
						currentLangItem.Terms.Add(currentTerm);
					}

					break;

				case ColumnMappingType.TermInfo:
					// processing of term info is a bit more complicated with single-line CSVs: a TBItem can have only one set of metas, so
					// all the metas parsed from the info should be grouped after each other in adjacent cells.
					foreach (TBMetaWithValue mav in ProcessTermInfo(value)) {
						if (tbMetaDefs.Where(m => m.Name == mav.Meta.Name).Any()) {
							MapAndAddMeta(mav.Meta, mav.Value);
						}
					}
					break;
				case ColumnMappingType.Definition:
					bool isNewLanguage;
					// This throws, which aborts the row, when the language may not be added.
					if (!IsAllowedToAddLanguage(mappedTo.LangCode, out isNewLanguage)) throw new Exception("Cannot add a new language during a single-line CSV import: " + mappedTo.LangCode);
					startOrJoinLanguage(mappedTo.LangCode, value);
					break;
				case ColumnMappingType.Language:
					throw new Exception("ColumnMappingType.Language is not supported with single line CSV files.");

				case ColumnMappingType.CustomTerbaseMeta:                    
					MapAndAddMeta(mappedTo.Meta, value);
					break;

				default:
					throw new ArgumentOutOfRangeException("Unsupported mapping type.");
			}
		}

		private TBItem startOrJoinLanguage(string langCode, string definition = "") {
			// A new language gets the definition only when it is non-empty, but an existing
			// language always has its definition overwritten, even with an empty value.
			if (!currentParsedEntry.Entry.Languages.ContainsStrict(langCode)) {
				currentLangItem = new TBItem(langCode);
				if (!string.IsNullOrEmpty(definition)) {
					currentLangItem.Definition = definition;
				}
				SetDefaultValuesForCurrentLang();
				currentParsedEntry.Entry.Languages.Add(currentLangItem);
				currentTerm = null;
			}
			else {
				// The term is reset only when switching languages, so staying on the same language
				// keeps the current term for its metas.
				if(currentLangItem != currentParsedEntry.Entry.Languages[langCode]) {
					currentLangItem = currentParsedEntry.Entry.Languages[langCode];
					currentTerm = null;
				}
				currentLangItem.Definition = definition;
			}
			return currentLangItem;
		}

		//gets the current entry,and then starts a new one
		public ParsedTBEntry GetEntryAndCreateNew() {
			// The entry is post-processed after the new one is started, so the returned entry is
			// not altered by later columns.
			ParsedTBEntry result = currentParsedEntry;
			startNewEntry();
			return PostProcessTBEntry(result);
		}

		private ParsedTBEntry startNewEntry() {
			currentParsedEntry = new ParsedTBEntry();
			SetDefaultValuesForCurrentEntry();
			currentLangItem = null;
			currentTerm = null;
			return currentParsedEntry;
		}
	}
}
