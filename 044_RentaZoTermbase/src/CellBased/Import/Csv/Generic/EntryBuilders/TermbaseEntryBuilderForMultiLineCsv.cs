using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders
{
    /// <summary>
    /// Builds entries from a file where each row holds one term; consecutive rows with the same
    /// entry ID belong to one entry, so the entry in progress is only finished when a row with a
    /// different ID arrives or GetEntry is called.
    /// </summary>
    public class TermbaseEntryBuilderForMultiLineCsv : TermbaseEntryBuilderBase
    {
        /// <summary>
        /// These are entry-level custom metas (and their values) that we already mapped to a column
        /// so we should not add them anymore even if the column has no content.
        /// </summary>
        HashSet<string> setEntryLevelMetas = new HashSet<string>();

        /// <summary>
        /// Similar to setEntryLevelMetas, but for language-level metas.
        /// </summary>
        Dictionary<string, HashSet<string>> setLangLevelMetas = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Initializes a new instance of the TermbaseEntryBuilderForMultiLineCsv class.
        /// </summary>
        public TermbaseEntryBuilderForMultiLineCsv(
            List<TBMetaDefinition> tbMetaDefs,
            string imageDirPath,
            List<TBMetaWithValue> defMetaValues,
            List<string> tbLangCodes,
            bool allowAddNewLanguages,
            TBImportReport report)
            : base(tbMetaDefs, imageDirPath, defMetaValues, tbLangCodes, allowAddNewLanguages, report)
        {
        }

        #region Public methods

        /// <summary>
        /// Adds one column's parsed value to the TB entry that is currently being built.
        /// Call StartNewTerm() first, see comments on that method to see why.
        /// </summary>
        /// <param name="mappedTo">The column mapping options for this column.</param>
        /// <param name="value">
        /// The content of the column. As the content is usually not a complete TB entry, but
        /// only a part of it, this method tries its best to make sense of what is given.
        /// </param>
        public override void AddNextColumn(ColumnMappingOption mappedTo, string value, int rowIndex, int columnIndex)
        {
            // A null term means the last StartNewTerm call found a blank or disallowed language,
            // so the caller must not add columns for that row.
            if (currentParsedEntry == null || currentLangItem == null || currentTerm == null)
            {
                throw new InvalidOperationException("currentEntry, currentLangItem or currentTerm is null. Call StartNewTerm() first.");
            }
            
            // If there is neither content nor mapping to a language-level or entry-level custom
            // meta, then we have nothing to process here, so we'll just return. This is different
            // in the single-line CSV parser.
            if (string.IsNullOrEmpty(value))
            {
                // Only custom string metas pass through when empty; every other mapping type does
                // nothing with a blank cell.
                if (!MappedToCustomStringMeta(mappedTo))
                {
                    return;
                }

                // If it is a custom meta level meta, and we already mapped it to a column and it
                // was added, then we can ignore this column, even if it's empty.
                else
                {
                    // An empty cell for a meta that an earlier column already supplied is skipped,
                    // so a later blank column cannot overwrite a value set for the same entry or
                    // language.
                    if ((mappedTo.Meta.Level == TBMetaLevel.Entry && setEntryLevelMetas.Contains(mappedTo.Meta.Name)) ||
                        (mappedTo.Meta.Level == TBMetaLevel.TermLanguage &&
                            setLangLevelMetas.ContainsKey(currentLangItem.Language) && setLangLevelMetas[currentLangItem.Language].Contains(mappedTo.Meta.Name)))
                    {
                        return;
                    }
                }
            }

            // A custom meta-column has priority over its level's boilerplate string, so let's
            // register if we found this custom meta (with entry or with term language level).
            if (mappedTo.MappingType == ColumnMappingType.CustomMeta)
            {
                if (mappedTo.Meta.Level == TBMetaLevel.Entry)
                {
                    // Registering happens before the value is added, so a later empty column for
                    // the same meta in this entry is skipped by the check above.
                    setEntryLevelMetas.Add(mappedTo.Meta.Name);
                }
                else if (mappedTo.Meta.Level == TBMetaLevel.TermLanguage)
                {
                    // Language-level metas are tracked per language code, because the same meta
                    // may be filled separately for each language of one entry.
                    if (!setLangLevelMetas.ContainsKey(currentLangItem.Language))
                    {
                        setLangLevelMetas[currentLangItem.Language] = new HashSet<string>();
                    }
                    setLangLevelMetas[currentLangItem.Language].Add(mappedTo.Meta.Name);
                }
            }

            // Depending on what this column is, let's add the content to the corresponding term
            // or entry where we are adding things to. Since one entry can have more than one
            // language, and one language can have more than one term, we have to know there is
            // one entry and one language and one term currently being filled (which we do).
            switch (mappedTo.MappingType)
            {
                // The term's "primary" text.
                case ColumnMappingType.TermBoilerplate:
                    currentTerm.Text = value;
                    // The forbidden mark is only ever set, never cleared, so a term stays
                    // forbidden once any of its text cells is marked.
                    if (IsCellForbidden(rowIndex, columnIndex))
                    {
                        currentTerm.IsForbidden = true;
                    }
                    
                    break;

                // One column with custom metas embedded in a string.                
                case ColumnMappingType.OneColumnTermInfo:
                    foreach (var metaAndVal in this.ProcessTermInfo(value))
                    {
                        // Metas embedded in the term-info string are dropped when the termbase
                        // defines no meta with that name.
                        if (tbMetaDefs.Any(md => md.Name == metaAndVal.Meta.Name))
                        {
                            this.MapAndAddMeta(metaAndVal.Meta, metaAndVal.Value);
                        }
                    }

                    break;

                // The language's definition.
                case ColumnMappingType.Language:
                    currentLangItem.Definition = value;
                    break;

                // A custom meta.
                case ColumnMappingType.CustomMeta:
                    this.MapAndAddMeta(mappedTo.Meta, value);
                    break;

                // The entry ID and the language boilerplate are not used here.
                case ColumnMappingType.EntryId:
                // The entry ID and language columns are read by the caller to drive StartNewTerm,
                // so they contribute nothing here.
                case ColumnMappingType.LanguageBoilerplate:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Unsupported mapping type.");
            }
        }

        /// <summary>
        /// Registers the previously-built entry in the list of results, discarding it if,
        /// for some reason, there is something wrong with it (see PostProcessTBEntry()). Starts up
        /// a new TB entry with the given ID if the ID differs from the current one, and language with the
        /// given language code, unless it is blank or empty. (In this case, the next AddNextColumn
        /// call will only add to the current entry/language/term.) Then creates a new default
        /// term, but not adding other information.
        /// 
        /// If the language is blank or may not be added, canAddTerm is set to false.
        /// </summary>
        /// <param name="entryId">The entry's own ID.</param>
        /// <param name="lang">The creted entry's first language. If blank or empty, then
        ///                    the next AddNextColumn call may only add content to the current
        ///                    entry/language/term.</param>        
        /// <returns>The previous entry after post-processing, or null if no new entry was started.</returns>
        public ParsedTBEntry StartNewTerm(int entryId, string lang, out bool canAddTerm)
        {
            canAddTerm = true;
            ParsedTBEntry parentEntry = null;
            // A new entry starts only when the ID changes; rows with the same ID as the previous
            // row keep adding to the same entry, even if they are not adjacent to its first row
            // only in the sense that the IDs must be consecutive.
            if (currentParsedEntry == null || currentParsedEntry.Entry.ID != entryId)
            {
                // The finished entry is kept so it can be post-processed and returned after the
                // new one has been set up.
                parentEntry = currentParsedEntry;

                currentParsedEntry = new ParsedTBEntry(new TBEntry(entryId));
                this.SetDefaultValuesForCurrentEntry();

                // Clearing the language forces the language lookup below to run for the first row
                // of the new entry.
                currentLangItem = null;

                // Entry- and language-level custom settings were reset.
                setEntryLevelMetas.Clear();
                // The sets of already-filled metas only hold for one entry, so they must be
                // emptied together with the entry.
                setLangLevelMetas.Clear();
            }

            if (lang != "")
            {
                // If the language of this term is new, register a new languageItem and add it to the entry.
                if (currentLangItem == null || currentLangItem.Language != lang)
                {
                    // If not starting a new entry with one call, currentLangItem is not yet null, and it may
                    // have an existing language code.
                    // What if the next term has the same lang as this one? We should only change the language
                    // if it's different from the previous one.
                    currentLangItem = null;
                    // Reuses a language already present in the entry, so rows of one language that
                    // are separated by rows of another do not create a duplicate language item.
                    foreach (var language in currentParsedEntry.Entry.Languages)
                    {
                        if (language.Language == lang)
                        {
                            currentLangItem = language;
                            break;
                        }
                    }

                    // Checked even when the language already exists in the entry; a false result
                    // leaves currentTerm null, so the row's columns will be rejected.
                    canAddTerm = IsAllowedToAddLanguage(lang, out _);

                    if (currentLangItem == null && canAddTerm)
                    {
                        currentLangItem = new TBItem(lang);
                        this.SetDefaultValuesForCurrentLang();
                        currentParsedEntry.Entry.Languages.Add(currentLangItem);
                    }                    
                }
            }
            else
            {
                // If the language was blank, we cannot add a term, and the next AddNextColumn call
                // may only add content to the current entry/language/term.
                canAddTerm = false;
            }

            // Always add a new term.
            if (canAddTerm)
            {
                currentTerm = new TBTerm();
                this.SetDefaultValuesForCurrentTerm();
                // currentLangItem is not null here because canAddTerm is only true when a language
                // was found or created above.
                currentLangItem.Terms.Add(currentTerm);
            }
            else
            {
                currentTerm = null;
            }
            
            if (parentEntry == null)
            {
                return null;
            }
            else
            {
                // The first call returns null because no entry was in progress before; every later
                // ID change returns the entry just completed.
                return this.PostProcessTBEntry(parentEntry);
            }
        }

        /// <summary>
        /// Call after all rows are parsed to get the very last added entry.
        /// </summary>
        public ParsedTBEntry GetEntry()
        {
            if (currentParsedEntry == null)
            {
                return null;
            }

            // Without this call the last entry in the file would never be post-processed, since no
            // following row changes the ID.
            return PostProcessTBEntry(currentParsedEntry);
        }

        #endregion
    }
}
