/*
 * Builds termbase entries from CSV files where each row holds one term and rows with the same
 * EntryId value belong to one entry. ProcessRow uses the column mappings to find the row's
 * language and EntryId, counts a new entry in the report whenever the EntryId differs from the
 * previous row's, and asks the multi-line entry builder to start a new term. Whatever entry
 * StartNewTerm hands back, when not null, gets its collected log entries flushed under its ID.
 * FileEnded does the same for the entry the builder still holds once the rows run out.
 */
using RentaZo.Common;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    public class MultiLineCsvTermbaseParser : TermbaseCsvParserBase
    {
        public MultiLineCsvTermbaseParser(string filePath, CsvParserSettings parserSettings, IProgressContext progressContext,
            List<ColumnMapping> mappings, List<global::RentaZo.Termbase.Common.TBMetaDefinition> tbMetaDefinitions,
            List<TBMetaWithValue> defImportMetaValues, List<string> tbLangCodes, bool allowAddNewLanguages,
            string imageDirPath,
            TBImportReport report
            )
            : base(filePath, parserSettings, progressContext, mappings, defImportMetaValues
                  , tbMetaDefinitions, tbLangCodes, allowAddNewLanguages, imageDirPath, report)
        {
        }

        protected override TermbaseEntryBuilderBase CreateTBEntryBuilder()
        {
            return new TermbaseEntryBuilderForMultiLineCsv(tbMetaDefinitions, imageDirPath, defImportMetaValues, tbLangCodes, allowAddNewLanguages, report);
        }

        private TermbaseEntryBuilderForMultiLineCsv MultiLineEntryBuilder { get { return (TermbaseEntryBuilderForMultiLineCsv)entryBuilder; } }

        /// <summary>
        /// EntryId of the previous row, null before the first row. Only this one value is compared,
        /// so an id that comes back after a different id is counted as a new entry again.
        /// </summary>
        private int? lastEntryId = null;

        protected override ParsedTBEntry ProcessRow(string[] fields)
        {
            if (fields.Length != mappings.Count)
                throw new Exception("The number of fields and the number of mappings should match.");

            string langCode = null;
            string platformCulture = null;
            // -1 means no EntryId column has been seen yet. Both the duplicate check in the loop
            // and the missing-column check after it test for this value.
            int? parsedEntryId = -1;

            for (int i = 0; i < fields.Length; i++)
            {
                ColumnMapping currentColumnMapping = mappings[i];
                if (currentColumnMapping.MappingState == ColumnMappingState.Mapped)
                {
                    string fieldValue = fields[i];

                    if (currentColumnMapping.SelectedMappingOption.MappingType == ColumnMappingType.Language)
                    {
                        if (langCode != null)
                            throw new Exception("More than one colums are mapped to Language.");
                        // An unmapped CSV language name gives an empty langCode, while null still
                        // means no Language column. For example, a cell "German" with no
                        // LanguageMapping whose CsvLangName is "German" yields "", and the raw
                        // text is kept in platformCulture for the error log.
                        LanguageMapping languageMapping = currentColumnMapping.LanguageMappings.FirstOrDefault(lm => lm.CsvLangName == fieldValue);
                        langCode = (languageMapping != null) ? languageMapping.LangCode : String.Empty ;
                        platformCulture = fieldValue;
                    }
                    else if (currentColumnMapping.SelectedMappingOption.MappingType == ColumnMappingType.EntryId)
                    {
                        if (parsedEntryId != -1)
                            throw new Exception("More than one columns are mapped to EntryId.");
                        // Int32.Parse throws on an empty or non-numeric cell, so every row must
                        // carry a numeric EntryId.
                        parsedEntryId = Int32.Parse(fieldValue);
                    }
                }
            }

            if (parsedEntryId == -1)
                throw new Exception("Column for EntryId not found.");
            if (lastEntryId == null || parsedEntryId != lastEntryId)
            { 
                //new entry id
                report.EntryNum++;
                lastEntryId = parsedEntryId;
            }

            if (langCode == null)
                throw new Exception("Column for Language not found.");
            // The builder decides through shouldImportLanguage whether this term's language may be
            // imported. The returned entry, if any, is handled independently of that flag.
            ParsedTBEntry ret = MultiLineEntryBuilder.StartNewTerm(parsedEntryId.Value, langCode, out bool shouldImportLanguage);

            if (ret != null)
            {
                report.FlushCollectedLogEntriesWithEntryId(ret.Entry.ID);
            }

            if (shouldImportLanguage)
            {
                // Every mapped column is handed to the builder, including the Language and EntryId
                // columns. Each value first passes through AssertMaxFieldLength.
                for (int i = 0; i < fields.Length; i++)
                {
                    ColumnMapping currentColumnMapping = mappings[i];
                    if (currentColumnMapping.MappingState == ColumnMappingState.Mapped)
                    {
                        string finalFieldVal = AssertMaxFieldLength(fields[i], currentColumnMapping.SelectedMappingOption);
                        entryBuilder.AddNextColumn(currentColumnMapping.SelectedMappingOption, finalFieldVal, RowIndex, i);
                    }
                }
            }
            else if (langCode == "")
            {
                report.CollectLogEntry(TBImportErrorCode.LanguageCouldNotBeAddedBecauseNoLanguageIdCouldBeMatchedForCultureName, "Language", platformCulture, TBImportLogLevel.Error);
            }
            else
            {
                report.CollectLogEntry(TBImportErrorCode.LanguageCouldNotBeAddedBecauseHasNoPlatformCultureName, "Language", langCode, TBImportLogLevel.Error);
            }

            return ret;
        }

        protected override ParsedTBEntry FileEnded()
        {
            ParsedTBEntry lastTerm = MultiLineEntryBuilder.GetEntry();
            if (lastTerm != null)
            {
                report.FlushCollectedLogEntriesWithEntryId(lastTerm.Entry.ID);
            }
            return lastTerm;
        }
    }
}
