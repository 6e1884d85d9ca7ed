/*
 * Turns rows from a GeneralCsvParser into parsed termbase entries, with subclasses deciding in
 * processRow how rows build entries and in fileEnded what the final entry is. ReadNextEntry pulls
 * rows, skipping the first when the settings mark it as a header, until processRow yields an
 * entry, then runs checkEntry, which logs empty entries and missing required metadata as warnings
 * and clears NoParsingError. The import report is shared with the row parser, which counts rows
 * into it, and with the entry builder made by the subclass. Once fileEnded has run, every further
 * call returns null.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CSV
{
    public abstract class CsvTBParserBase : ITBParser
    {
        protected GeneralCsvParser parser;
        protected List<ColumnMapping> mappings;
        protected List<TBMetaWithValue> defImportMetaValues;
        protected List<TBMetaDefinition> tbMetaDefinitions;
        protected string imageDirPath;
        /// <summary>
        /// Cleared by the first row read, so the header test in readNextEntry applies only to the
        /// first row of the file.
        /// </summary>
        private bool firstRow = true;
        protected IProgressContext progressContext;
        protected TBImportReport report;
        protected TBEntryBuilderBase entryBuilder;
        /// <summary>
        /// Set once fileEnded has been called, so the final entry is handed out only one time.
        /// </summary>
        protected bool finished;
        protected List<string> tbLangCodes;
        protected bool allowAddNewLanguages;

        /// <summary>
        /// Called from the base constructor before the subclass constructor body runs, so an
        /// override should read only the fields assigned above that call.
        /// </summary>
        protected abstract TBEntryBuilderBase createTBEntryBuilder();

        public CsvTBParserBase(string filePath, CsvParserSettings parserSettings, IProgressContext progressContext,
            List<ColumnMapping> mappings, List<TBMetaWithValue> defImportMetaValues,
            List<TBMetaDefinition> tbMetaDefinitions, List<string> tbLangCodes, bool allowAddNewLanguages, string imageDirPath, TBImportReport report)
        {
            // The report is passed as the parser's row counter, and the parser resets its RowNum
            // to zero itself; the entry counters are zeroed below.
            parser = new GeneralCsvParser(filePath, parserSettings, progressContext, report);
            this.progressContext = progressContext;
            this.mappings = mappings;
            this.report = report;
            this.defImportMetaValues = defImportMetaValues;
            this.tbMetaDefinitions = tbMetaDefinitions;
            this.imageDirPath = imageDirPath;
            this.tbLangCodes = tbLangCodes;
            this.allowAddNewLanguages = allowAddNewLanguages;

            entryBuilder = createTBEntryBuilder();
            report.EntryWithErrorNum = report.RowNum = report.EntryNum = 0;
        }

        /// <summary>
        /// Returns null once the file is exhausted; a non-null entry may still have NoParsingError
        /// cleared by the checks.
        /// </summary>
        public ParsedTBEntry ReadNextEntry()
        {
            var parsedEntry = readNextEntry();
            if (parsedEntry != null)
            {
                checkEntry(parsedEntry);
            }
            return parsedEntry;
        }

        protected abstract ParsedTBEntry processRow(string[] fields);
        protected abstract ParsedTBEntry fileEnded();
        /// <summary>
        /// Fields longer than this many characters are cut down by AssertMaxFieldLength.
        /// </summary>
        private const int maxFieldLength = 4096;

        /// <summary>
        /// True when at least one enabled column maps to a meta of this name and level, or when the
        /// name is "Definition" at language level and an enabled column is mapped as Definition.
        /// </summary>
        public bool MappingAllowsImportMeta(string metaName, TBMetaLevel level)
        {
            return mappings.Any(m =>
                (m.MappingState == ColumnMappingState.Enabled) &&
                ((m.SelectedMappingOption.MappingType == ColumnMappingType.Meta &&
                m.SelectedMappingOption.Meta.Name == metaName &&
                m.SelectedMappingOption.Meta.Level == level) ||
                (m.SelectedMappingOption.MappingType == ColumnMappingType.Definition &&
                metaName == "Definition" && level == TBMetaLevel.Lang)));
        }
        
        /// <summary>
        /// For example, a 5000-character field comes back as its first 4096 characters and a
        /// warning naming the mapping option is collected; shorter fields are returned unchanged.
        /// </summary>
        protected string AssertMaxFieldLength(string field, ColumnMappingOption mappingOption)
        {
            if (field.Length > maxFieldLength)
            {
                report.CollectLogEntry(TBImportErrorCode.TruncatedAndNotImported, mappingOption.ToString(), "", TBImportLogLevel.Warning);
                return field.Substring(0, maxFieldLength);
            }
            return field;
        }

        //Skips incomplete entries, writes warnings. Sets parsedEntry.NoparsingError = false if the entry is incomplete
        private void checkEntry(ParsedTBEntry parsedEntry)
        {
            //Removing empty languages
            var emptyLangs = parsedEntry.Entry.Languages.WhereLanguage(lang => lang.Value.Terms.Count == 0 && string.IsNullOrEmpty(lang.Value.Definition) && lang.Value.CustomMetas.MetaInfos.Count == 0);
            // Languages with no terms, no definition and no custom metas are dropped first, so
            // they do not trigger the required-metadata checks below.
            foreach (var lang in emptyLangs)
            {
                parsedEntry.Entry.Languages.Remove(lang.Key);
            }

            //If the entry has no language, write a warning and skip the whole entry
            if (parsedEntry.Entry.Languages.Count == 0)
            {
                // An entry left with no language is flagged but still returned; the checks below
                // keep running and may log more warnings for it.
                report.WriteLogEntry(TBImportErrorCode.EmptyEntry, "", "", TBImportLogLevel.Warning, "", parsedEntry.Entry.ID);
                parsedEntry.NoParsingError = false;
            }
            //Check if entry level required metadatas are present
            if (string.IsNullOrEmpty(parsedEntry.Entry.Creator))
            {
                report.WriteLogEntry(TBImportErrorCode.MissingRequiredMetadata, "Creator", "[Empty]", TBImportLogLevel.Warning,
                    "", parsedEntry.Entry.ID);
                parsedEntry.NoParsingError = false;
            }
            if (string.IsNullOrEmpty(parsedEntry.Entry.Modifier))
            {
                report.WriteLogEntry(TBImportErrorCode.MissingRequiredMetadata, "Modifier", "[Empty]", TBImportLogLevel.Warning,
                    "", parsedEntry.Entry.ID);
                parsedEntry.NoParsingError = false;
            }
            // Only entry-scope definitions that are required and not built-in count, and one is
            // missing when its name matches no custom meta on the entry; Creator and Modifier are
            // checked separately above.
            var missingReqMetas = from metDef in tbMetaDefinitions
                                  where metDef.Scope == TBMetaScope.tbmsEntry
                                  where metDef.Required
                                  where !metDef.BuiltIn
                                  where !parsedEntry.Entry.CustomMetas.MetaInfos.Any((custMet) => custMet.Name == metDef.Name)
                                  select metDef;
            logMissingReqMetaErrors(missingReqMetas, report, parsedEntry);
            foreach (var lang in parsedEntry.Entry.Languages)
            {
                var lrmet = from metDef in tbMetaDefinitions
                            where metDef.Scope == TBMetaScope.tbmsLang
                            where metDef.Required
                            where !metDef.BuiltIn
                            where !lang.CustomMetas.MetaInfos.Any((custMet) => custMet.Name == metDef.Name)
                            select metDef;
                logMissingReqMetaErrors(lrmet, report, parsedEntry);

                // Term-scope checks run for every term of every remaining language, so one missing
                // meta can be logged once per term.
                foreach (var term in lang.Terms)
                {
                    var trmet = from metDef in tbMetaDefinitions
                                where metDef.Scope == TBMetaScope.tbmsTerm
                                where metDef.Required
                                where !metDef.BuiltIn
                                where !term.CustomMetas.MetaInfos.Any((custMet) => custMet.Name == metDef.Name)
                                select metDef;
                    logMissingReqMetaErrors(trmet, report, parsedEntry);
                }
            }
        }

        private void logMissingReqMetaErrors(IEnumerable<TBMetaDefinition> missingReqMetas, TBImportReport report,
            ParsedTBEntry parsedEntry)
        {
            foreach (var meta in missingReqMetas)
            {
                report.WriteLogEntry(TBImportErrorCode.MissingRequiredMetadata, meta.Name, "[Empty]", TBImportLogLevel.Warning,
                    "", parsedEntry.Entry.ID);
                parsedEntry.NoParsingError = false;
            }
        }

        /// <summary>
        /// processRow returns null while an entry is still being built, so the loop keeps reading
        /// until it returns one or the rows run out.
        /// </summary>
        private ParsedTBEntry readNextEntry()
        {
            if (!finished)
            {
                string[] fields;
                ParsedTBEntry parsedEntry;
                while (parser.ReadNextRow(out fields))
                {
                    if (firstRow)
                    {
                        firstRow = false;
                        // The header row is consumed here and never reaches processRow.
                        if (parser.Settings.FirstRowIsHeader) continue;
                    }
                    parsedEntry = processRow(fields);
                    if (parsedEntry != null)
                        return parsedEntry;
                }
                // After the last row, fileEnded lets the subclass return its pending entry; its
                // result may be null.
                parsedEntry = fileEnded();
                finished = true;
                return parsedEntry;
            }
            else return null;
        }

        /// <summary>
        /// Disposing closes the file that the row parser opens on its first read.
        /// </summary>
        public void Dispose()
        {
            if (parser != null)
                parser.Dispose();
        }
    }
}
