/*
 * Builds termbase entries from a CSV in which each row holds one term of one language, and rows
 * with the same entry ID belong to one entry. For each row, StartNewTerm opens or joins the entry
 * and the language, then creates the term that AddNextColumn fills cell by cell. When the ID
 * changes, StartNewTerm returns the previous entry after post-processing. GetEntry returns the
 * last entry once the final row has been read.
 */
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.CSV
{
	public class TBEntryBuilderForMultiLineCsv : TBEntryBuilderBase
	{
		#region fields

		/// <summary>
		/// Names of entry-level custom metas already filled in the current entry. The set is
		/// cleared when a new entry starts.
		/// </summary>
		private HashSet<string> setEntryLevelMetas = new HashSet<string>();
		/// <summary>
		/// Names of language-level custom metas already filled, kept per language code of the
		/// current entry.
		/// </summary>
		private Dictionary<string, HashSet<string>> setLangLevelMetas = new Dictionary<string, HashSet<string>>();

		#endregion fields

		#region constructors

		public TBEntryBuilderForMultiLineCsv(List<TBMetaDefinition> tbMetaDefs, string imageDirPath,
			List<TBMetaWithValue> defMetaValues, List<string> tbLangCodes, bool allowAddNewLanguages, TBImportReport report)
			: base(tbMetaDefs, imageDirPath, defMetaValues, tbLangCodes, allowAddNewLanguages, report)
		{
		}

		#endregion constructors

		#region methods

		#region public methods

		//should be called for each new field in the Csv
		public override void AddNextColumn(ColumnMappingOption mappedTo, string value) {
			// currentTerm is null after StartNewTerm reported canAddTerm false, so such rows must
			// not be fed here or this throws.
			if (currentParsedEntry == null || currentLangItem == null || currentTerm == null) {
				throw new InvalidOperationException("currentEntry, currentLangItem or currentTerm is null. Call StartNewTerm() first.");
			}
			//skip empty cells
			if (string.IsNullOrEmpty(value)) {
				// An empty cell is still processed only for a custom string meta not yet seen at
				// its level. For example, an entry-level meta filled on row one is skipped when it
				// is empty on row two.
				if (!MappedToCustomStringMeta(mappedTo) ||
					(mappedTo.Meta.Level == TBMetaLevel.entry && setEntryLevelMetas.Contains(mappedTo.Meta.Name)) ||
					(mappedTo.Meta.Level == TBMetaLevel.lang && setLangLevelMetas.ContainsKey(currentLangItem.Language) && setLangLevelMetas[currentLangItem.Language].Contains(mappedTo.Meta.Name))) {
					return;
				}
			}

			if (mappedTo.MappingType == ColumnMappingType.CustomTerbaseMeta) {
				if (mappedTo.Meta.Level == TBMetaLevel.entry) {
					setEntryLevelMetas.Add(mappedTo.Meta.Name);
				} else if (mappedTo.Meta.Level == TBMetaLevel.lang) {
					if (!setLangLevelMetas.ContainsKey(currentLangItem.Language)) {
						setLangLevelMetas[currentLangItem.Language] = new HashSet<string>();
					}
					setLangLevelMetas[currentLangItem.Language].Add(mappedTo.Meta.Name);
				}
			}
			switch (mappedTo.MappingType) {
				case ColumnMappingType.Term:
					currentTerm.Text = value;
					break;

				case ColumnMappingType.TermInfo:
					foreach (TBMetaWithValue metaAndVal in ProcessTermInfo(value)) {
						// Metas parsed from term info that are not defined in the termbase are
						// dropped.
						if (tbMetaDefs.Where(md => md.Name == metaAndVal.Meta.Name).Any()) {
							MapAndAddMeta(metaAndVal.Meta, metaAndVal.Value);
						}
					}
					break;

				case ColumnMappingType.Definition:
					currentLangItem.Definition = value;
					break;

				case ColumnMappingType.CustomTerbaseMeta:
					MapAndAddMeta(mappedTo.Meta, value);
					break;
					

				//other column mapping types must be handled before this method is called
				case ColumnMappingType.EntryID:
				// These columns are consumed by StartNewTerm through its entryId and lang
				// arguments.
				case ColumnMappingType.Language:
					break;

				default:
					throw new ArgumentOutOfRangeException("Unsupported mapping type.");
			}
		}

		/// <summary>
		/// Starts a new termbase term, or joins an existing one under a new language.
		/// </summary>
		/// <param name="canAddTerm">Set to true if a new term has been allowed at a language level.</param>
		public ParsedTBEntry StartNewTerm(int entryId, string lang, out bool canAddTerm)
		{
			canAddTerm = true;
			ParsedTBEntry previousParsedEntry = null;
			// A new entry starts only when the ID differs from the current one, so rows of one
			// entry must be adjacent. A repeated ID after another entry yields a second entry with
			// that ID.
			if (currentParsedEntry == null || currentParsedEntry.Entry.ID != entryId)
			{
				previousParsedEntry = this.currentParsedEntry;

				currentParsedEntry = new ParsedTBEntry(new TBEntry(entryId));
				SetDefaultValuesForCurrentEntry();

				currentLangItem = null;

				setEntryLevelMetas.Clear();
				setLangLevelMetas.Clear();
			}

			// An empty language code creates no term and reports canAddTerm false.
			if (lang != "")
			{
				if (currentLangItem == null || currentLangItem.Language != lang)
				{
					currentLangItem = null;

					foreach (TBItem langItem in currentParsedEntry.Entry.Languages)
					{
						if (langItem.Language == lang)
						{
							currentLangItem = langItem;
							break;
						}
					}

					if (currentLangItem == null)
					{
						bool isNewLanguage;
						// The assignment in the condition sets canAddTerm to false when the
						// language may not be added, and then no term is created below.
						if (canAddTerm = IsAllowedToAddLanguage(lang, out isNewLanguage))
						{
							currentLangItem = new TBItem(lang);
							SetDefaultValuesForCurrentLang();
							currentParsedEntry.Entry.Languages.Add(currentLangItem);
						}
					}
				}
			}
			else
			{
				canAddTerm = false;
			}

			if (canAddTerm)
			{
				currentTerm = new TBTerm();		// a TBEntry does not neccessarily have any term at all (even if it comes from a CSV...)
				SetDefaultValuesForCurrentTerm();
				currentLangItem.Terms.Add(currentTerm);
			}
			else {
				currentTerm = null;
			}

			if (previousParsedEntry == null) {
				return null;
			}
			// The finished previous entry is returned only when an entry boundary was crossed;
			// otherwise the result is null.
			return PostProcessTBEntry(previousParsedEntry);
		}

		public ParsedTBEntry GetEntry()
		{
			if (currentParsedEntry == null)
				return null;

			return PostProcessTBEntry(currentParsedEntry);
		}

		#endregion public methods

		#endregion methods
	}
}
