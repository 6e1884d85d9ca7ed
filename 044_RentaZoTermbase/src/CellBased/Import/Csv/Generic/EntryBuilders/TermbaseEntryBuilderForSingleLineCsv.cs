using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders
{
    /// <summary>
    /// Builds one entry per row; each column is a language, a term, an ID or a meta for that entry,
    /// and the caller finishes the row with GetEntryAndCreateNew.
    /// </summary>
    public class TermbaseEntryBuilderForSingleLineCsv : TermbaseEntryBuilderBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TermbaseEntryBuilderForSingleLineCsv class.
        /// </summary>
        public TermbaseEntryBuilderForSingleLineCsv(
            List<TBMetaDefinition> tbMetaDefs,
            string imageDirPath,
            List<TBMetaWithValue> defMetaValues,
            List<string> tbLangCodes,
            bool allowAddNewLanguages,
            TBImportReport report)
            : base(tbMetaDefs, imageDirPath, defMetaValues, tbLangCodes, allowAddNewLanguages, report)
        {
            // Starting an entry here lets AddNextColumn be called for the first row without a
            // separate setup call.
            this.StartNewEntry();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds one column's parsed value to the TB entry that is currently being built.
        /// </summary>
        /// <param name="mappedTo">The column mapping options for this column.</param>
        /// <param name="value">
        /// The content of the column. As the content is usually not a complete TB entry, but
        /// only a part of it, this method tries its best to make sense of what is given.
        /// </param>
        public override void AddNextColumn(ColumnMappingOption mappedTo, string value, int rowIndex, int columnIndex)
        {
            // If we got a blank cell (and it's not the language, which might be blank in one-column
            // CSV files per language), then there is not much we can do with it (except custom string metas).
            if (string.IsNullOrEmpty(value) && mappedTo.MappingType != ColumnMappingType.Language && !this.MappedToCustomStringMeta(mappedTo))
            {
                // Clearing the term keeps later term-level columns for this language from
                // attaching to the previous term.
                if (mappedTo.MappingType == ColumnMappingType.TermBoilerplate)
                {
                    /*
                    When we use a a single-line CSV file, and we don't have words for a language, if the term itself is empty,
                    we don't want to have an empty TBTerm, but no TBTerm at all. Note that the TBLanguage itself may exist
                    already, for example because of a definition column for that language, or if we already added terms to it.
                     */
                    currentTerm = null;
                }

                return;
            }

            int entryId;
            bool canAdd;

            // Depending on what this column is, let's add the content to the corresponding term
            // or entry where we are adding things to.
            switch (mappedTo.MappingType)
            {
                // The entry's own ID.
                case ColumnMappingType.EntryId:
                    if (int.TryParse(value, out entryId))
                    {
                        // The ID is replaced by cloning because the entry is created before its ID
                        // column is read.
                        currentParsedEntry.Entry = currentParsedEntry.Entry.CloneWithID(entryId);
                    }
                    else
                    {
                        report.CollectLogEntry(
                            TBImportErrorCode.InvalidEntryIdNumber,
                            "EntryID",
                            value,
                            TBImportLogLevel.Error);
                        // The entry is kept but marked faulty, so post-processing can discard it
                        // and the error stays in the report.
                        currentParsedEntry.NoParsingError = false;
                    }

                    break;

                // Term text (term boilerplate string)
                case ColumnMappingType.TermBoilerplate:
                    if (currentLangItem == null || currentLangItem.Language != mappedTo.LangCode)
                    {
                        // An existing language is joined without calling StartOrJoinLanguage,
                        // which would overwrite its definition with an empty string.
                        if (currentParsedEntry.Entry.Languages.WhereLanguage(l => l.Key == mappedTo.LangCode).Select(l => l.Value).FirstOrDefault() is TBItem langItem)
                        {
                            currentLangItem = langItem;
                        }
                        else if (this.IsAllowedToAddLanguage(mappedTo.LangCode, out canAdd))
                        {
                            this.StartOrJoinLanguage(mappedTo.LangCode);
                        }
                        else
                        {
                            currentLangItem = null;
                            currentTerm = null;
                        }
                    }

                    // A blank or empty term is never added.
                    if (currentLangItem != null && !string.IsNullOrEmpty(value))
                    {
                        currentTerm = new TBTerm(value);
                        SetDefaultValuesForCurrentTerm();
                        if (IsCellForbidden(rowIndex, columnIndex))
                        {
                            currentTerm.IsForbidden = true;
                        }
                        currentLangItem.Terms.Add(currentTerm);
                    }

                    break;

                // One column with custom metas embedded in a string.
                case ColumnMappingType.OneColumnTermInfo:
                    foreach (var metaAndVal in this.ProcessTermInfo(value))
                    {
                        if (tbMetaDefs.Where(md => md.Name == metaAndVal.Meta.Name).Any())
                        {
                            this.MapAndAddMeta(metaAndVal.Meta, metaAndVal.Value);
                        }
                    }

                    break;

                // A language item. A blank language item is never added.
                case ColumnMappingType.Language:
                    // Unlike the multi-line builder, a language that may not be added stops the
                    // whole import instead of skipping the row.
                    if (!this.IsAllowedToAddLanguage(mappedTo.LangCode, out canAdd))
                    {
                        throw new Exception("Cannot add a new language during a single-line CSV import: " + mappedTo.LangCode);
                    }

                    this.StartOrJoinLanguage(mappedTo.LangCode, value);
                    break;

                // The language item's definition column in a single-line CSV makes no sense, since
                // language columns act as definition columns already.
                case ColumnMappingType.LanguageBoilerplate:
                    throw new Exception("ColumnMappingType.Language is not supported with single line CSV files.");

                // A custom meta.
                case ColumnMappingType.CustomMeta:
                    this.MapAndAddMeta(mappedTo.Meta, value);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Unsupported mapping type.");
            }
        }

        /// <summary>
        /// Finds the language item with the given language code in the current entry, or creates
        /// a new one and adds it to the entry, then makes it the current one and sets its definition.
        /// </summary>
        /// <param name="langCode"></param>
        /// <param name="definition"></param>
        /// <returns>The language item that is now the current one.</returns>
        private TBItem StartOrJoinLanguage(string langCode, string definition = "")
        {
            if (currentParsedEntry.Entry.Languages.ContainsStrict(langCode))
            {
                // Switching to another language resets the current term; staying on the same
                // language keeps it, so later term columns still reach it.
                if (currentLangItem != currentParsedEntry.Entry.Languages[langCode])
                {
                    currentLangItem = currentParsedEntry.Entry.Languages[langCode];
                    currentTerm = null;
                }
                // For an existing language the definition is always overwritten, even with an
                // empty value.
                currentLangItem.Definition = definition;
            }
            else
            {
                currentLangItem = new TBItem(langCode);
                if (!string.IsNullOrEmpty(definition))
                {
                    currentLangItem.Definition = definition;
                }
                this.SetDefaultValuesForCurrentLang();
                currentParsedEntry.Entry.Languages.Add(currentLangItem);
                currentTerm = null;
            }

            return currentLangItem;
        }

        /// <summary>
        /// Registers the previously-built entry in the list of results, discarding it if,
        /// for some reason, there is something wrong with it (see PostProcessTBEntry()), and also
        /// starts up a new entry.
        /// </summary>
        /// <returns>The entry that was started; can be inspected to see things that
        /// for some reason were faulty, and not added to results.</returns>
        public ParsedTBEntry GetEntryAndCreateNew()
        {
            ParsedTBEntry parentEntry = currentParsedEntry;
            StartNewEntry();
            // The new entry is started before post-processing, so the builder is ready for the
            // next row whatever the result.
            return PostProcessTBEntry(parentEntry);
        }

        /// <summary>
        /// Start a new entry.
        /// </summary>
        /// <returns>The entry that was started.</returns>
        private ParsedTBEntry StartNewEntry()
        {
            currentParsedEntry = new ParsedTBEntry();
            this.SetDefaultValuesForCurrentEntry();

            currentLangItem = null;
            currentTerm = null;

            return currentParsedEntry;
        }

        #endregion
    }
}
