/*
 * Parses a CSV where each row carries one language of a termbase entry, and consecutive rows with
 * the same EntryId column value build the same entry. processRow finds the row's language and
 * entry ID columns, counts a new entry whenever the ID differs from the previous row's, and asks
 * the multi-line builder to start a term; only when the builder inserts the language are the row's
 * enabled columns added. Whatever entry the builder returns is handed out after the warnings
 * collected so far are written with its ID, and fileEnded does the same for the last entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CSV
{
    public class MultiLineCsvTBParser : CsvTBParserBase
    {
        public MultiLineCsvTBParser(string filePath, CsvParserSettings parserSettings,
            IProgressContext progressContext, List<ColumnMapping> mappings,
            List<TBMetaDefinition> tbMetaDefinitions, List<TBMetaWithValue> defImportMetaValues,
            List<string> tbLangCodes, bool allowAddNewLanguages, string imageDirPath, TBImportReport report)
            : base(filePath, parserSettings, progressContext, mappings, defImportMetaValues, tbMetaDefinitions,
                tbLangCodes, allowAddNewLanguages, imageDirPath, report)
        {
        }

        protected override TBEntryBuilderBase createTBEntryBuilder()
        {
            return new TBEntryBuilderForMultiLineCsv(tbMetaDefinitions,
                imageDirPath, defImportMetaValues, tbLangCodes, allowAddNewLanguages, report);
        }

        /// <summary>
        /// Casts the builder made by createTBEntryBuilder, which for this class is always a
        /// TBEntryBuilderForMultiLineCsv.
        /// </summary>
        private TBEntryBuilderForMultiLineCsv multiLineEntryBuilder
        {
            get { return (TBEntryBuilderForMultiLineCsv)entryBuilder; }
        }

        protected override ParsedTBEntry processRow(string[] fields)
        {
            // Cells are matched to mappings by position, so a row with a different cell count is
            // rejected; the row parser pads shorter rows up to the first row's cell count.
            if (fields.Length != mappings.Count)
            {
                throw new Exception("The number of fields and the number of mappings should match.");
            }
            string langCode = null;
            string csvLangName = null;
            int entryId = -1;
            for (int j = 0; j < fields.Length; j++)
            {
                var mapping = mappings[j];
                var value = fields[j];
                if (mapping.MappingState == ColumnMappingState.Enabled)
                {
                    if (mapping.SelectedMappingOption.MappingType == ColumnMappingType.Language)
                    {
                        if (langCode != null)
                        {
                            throw new Exception("More than one colums are mapped to Language.");
                        }
                        // A CSV language name not listed in the column's language mappings gives
                        // an empty code, which is reported below as an unknown language.
                        var langMapping = mapping.LanguageMappings.Where(lm => lm.CsvLangName == value).FirstOrDefault();
                        langCode = langMapping != null ? langMapping.LangCode : "";
                        csvLangName = value;
                    }
                    else if (mapping.SelectedMappingOption.MappingType == ColumnMappingType.EntryId)
                    {
                        if (entryId != -1)
                        {
                            throw new Exception("More than one columns are mapped to EntryId.");
                        }
                        // Int32.Parse throws on a non-numeric ID, which stops the row and
                        // propagates out of ReadNextEntry.
                        entryId = Int32.Parse(value);
                    }
                }
            }

            if (entryId == -1)
            {
                throw new Exception("Column for EntryId not found.");
            }

            // The entry count rises on ID changes between neighbouring rows; for IDs 5, 5, 7, 5 it
            // reaches 3, because the last row differs from the one before it.
            if (!lastEntryId.HasValue || entryId != lastEntryId.Value)
            {
                report.EntryNum++;
                lastEntryId = entryId;
            }
            if (langCode == null)
            {
                throw new Exception("Column for Language not found.");
            }
            bool languageInserted;
            var parsedEntry = multiLineEntryBuilder.StartNewTerm(entryId, langCode, out languageInserted);

            // Warnings collected before this point are written out under the ID of the entry the
            // builder returned.
            if (parsedEntry != null) report.FlushCollectedLogEntriesWithEntryId(parsedEntry.Entry.ID);

            // A row's columns are added only when its language was inserted; otherwise the whole
            // row is skipped with a warning.
            if (languageInserted)
            {
                for (int j = 0; j < fields.Length; j++)
                {
                    var mapping = mappings[j];
                    if (mapping.MappingState == ColumnMappingState.Enabled)
                    {
                        string value = fields[j];

                        // If the field is too long, it is truncated
                        value = AssertMaxFieldLength(value, mapping.SelectedMappingOption);

                        entryBuilder.AddNextColumn(mapping.SelectedMappingOption, value);
                    }
                }
            }
            else
            {
                if (langCode == "")
                {
                    // These warnings are collected, not written, and get their entry ID when the
                    // entry is next flushed.
                    report.CollectLogEntry(TBImportErrorCode.UnknownLangName, "Language", csvLangName, TBImportLogLevel.Warning);
                }
                else
                {
                    report.CollectLogEntry(TBImportErrorCode.DuplicateLanguage, "Language", langCode, TBImportLogLevel.Warning);
                }
            }
            return parsedEntry;
        }

        protected override ParsedTBEntry fileEnded()
        {
            var parsedEntry = multiLineEntryBuilder.GetEntry();
            if (parsedEntry != null) report.FlushCollectedLogEntriesWithEntryId(parsedEntry.Entry.ID);
            return parsedEntry;
        }

        /// <summary>
        /// Null until the first row, so the first row always counts as a new entry.
        /// </summary>
        private int? lastEntryId = null;

    }
}
