/*
 * Parses CSV files in which each row holds one whole termbase entry. processRow passes each mapped
 * column's value, after a length check, to the single-line entry builder made by
 * createTBEntryBuilder. It then takes the finished entry, which also starts a fresh one for the
 * next row. Log entries collected while building the row are flushed, tagged with that entry's ID.
 */
namespace RentaZo.Termbase.CSV
{
    using Common;
    using Common.Server.CsvImport;
    using RentaZo.Common;
    using System;
    using System.Collections.Generic;

    public class SingleLineCsvTBParser : CsvTBParserBase
    {
        public SingleLineCsvTBParser(
          string filePath,
          CsvParserSettings parserSettings,
          IProgressContext progressContext,
          List<ColumnMapping> mappings,
          List<TBMetaDefinition> tbMetaDefinitions,
          List<TBMetaWithValue> defImportMetaValues,
          List<string> tbLangCodes,
          bool allowAddNewLanguages,
          string imageDirPath,
          TBImportReport report)
          : base(filePath, parserSettings, progressContext, mappings, defImportMetaValues, tbMetaDefinitions, tbLangCodes, allowAddNewLanguages, imageDirPath, report)
        {
        }

        protected override TBEntryBuilderBase createTBEntryBuilder()
        {
            return new TBEntryBuilderForSingleLineCsv(tbMetaDefinitions, imageDirPath, defImportMetaValues, tbLangCodes,
                allowAddNewLanguages, report);
        }

        /// <summary>
        /// The base class holds the builder as entryBuilder; this cast relies on
        /// createTBEntryBuilder having created the single-line type.
        /// </summary>
        private TBEntryBuilderForSingleLineCsv singleLineEntryBuilder => (TBEntryBuilderForSingleLineCsv) entryBuilder;

        protected override ParsedTBEntry processRow(string[] fields)
        {
            report.EntryNum++;

            // Columns pair with fields by index, so a row whose field count differs from the
            // mapping count aborts the parse.
            if (fields.Length != mappings.Count)
                throw new Exception("The number of fields and the number of mappings should match.");

            for (int j = 0; j < fields.Length; j++)
            {
                ColumnMapping columnMapping = mappings[j];
                // Values in unmapped columns are discarded.
                if (columnMapping.MappingState == ColumnMappingState.Mapped)
                {
                    string str = AssertMaxFieldLength(fields[j], columnMapping.SelectedMappingOption);
                    singleLineEntryBuilder.AddNextColumn(columnMapping.SelectedMappingOption, str);
                }
            }
            ParsedTBEntry parsedTbEntry = singleLineEntryBuilder.GetEntryAndCreateNew();
            report.FlushCollectedLogEntriesWithEntryId(parsedTbEntry.Entry.ID);
            return parsedTbEntry;
        }

        /// <summary>
        /// Each entry is completed at the end of its own row, so nothing is pending when the file
        /// ends.
        /// </summary>
        protected override ParsedTBEntry fileEnded() => null;
    }
}
