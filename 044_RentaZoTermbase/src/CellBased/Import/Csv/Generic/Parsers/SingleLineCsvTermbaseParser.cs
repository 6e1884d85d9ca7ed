/*
 * Builds termbase entries from CSV files where every row is one complete entry. ProcessRow counts
 * the entry and passes each mapped column's value, after AssertMaxFieldLength, to the single-line
 * entry builder. It then takes the finished entry from the builder, which starts a fresh one, and
 * flushes the collected log entries under that entry's ID. FileEnded has nothing left to return,
 * because each row already produced its entry.
 */
using RentaZo.Common;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    public class SingleLineCsvTermbaseParser : TermbaseCsvParserBase
    {
        public SingleLineCsvTermbaseParser(string filePath, CsvParserSettings parserSettings, IProgressContext progressContext,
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
            return new TermbaseEntryBuilderForSingleLineCsv(tbMetaDefinitions, imageDirPath, defImportMetaValues, tbLangCodes, allowAddNewLanguages, report);
        }

        private TermbaseEntryBuilderForSingleLineCsv SingleLineEntryBuilder { get { return (TermbaseEntryBuilderForSingleLineCsv)entryBuilder; } }

        protected override ParsedTBEntry ProcessRow(string[] fields)
        {
            //new line means a new entry
            report.EntryNum++;

            if (fields.Length != mappings.Count)
                throw new Exception("The number of fields and the number of mappings should match.");
            for (int i = 0; i < fields.Length; i++)
            {
                ColumnMapping currentColumnMapping = mappings[i];
                if (currentColumnMapping.MappingState == ColumnMappingState.Mapped)
                {
                    string finalFieldVal = AssertMaxFieldLength(fields[i], currentColumnMapping.SelectedMappingOption);
                    SingleLineEntryBuilder.AddNextColumn(currentColumnMapping.SelectedMappingOption, finalFieldVal, RowIndex, i);
                }
            }

            // Taking the entry also resets the builder, so columns from the next row cannot mix
            // into this entry.
            ParsedTBEntry ret = SingleLineEntryBuilder.GetEntryAndCreateNew();

            report.FlushCollectedLogEntriesWithEntryId(ret.Entry.ID);

            return ret;
        }

        protected override ParsedTBEntry FileEnded()
        {
            return null;
        }
    }
}
