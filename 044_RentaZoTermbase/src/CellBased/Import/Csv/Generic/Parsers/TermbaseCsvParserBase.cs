// Missing from the first commit (no part holds it): the base of MultiLineCsvTermbaseParser and SingleLineCsvTermbaseParser,
// the newer counterpart of CSV/CsvTBParserBase (rows read through GeneralCsvParser, the header row skipped, a subclass
// turning rows into entries), written from its two subclasses.
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    public abstract class TermbaseCsvParserBase : ITermbaseSimpleParser
    {
        private const int maxFieldLength = 4096;

        protected readonly GeneralCsvParser parser;
        protected readonly List<ColumnMapping> mappings;
        protected readonly List<TBMetaWithValue> defImportMetaValues;
        protected readonly List<global::RentaZo.Termbase.Common.TBMetaDefinition> tbMetaDefinitions;
        protected readonly List<string> tbLangCodes;
        protected readonly bool allowAddNewLanguages;
        protected readonly string imageDirPath;
        protected readonly TBImportReport report;
        protected readonly TermbaseEntryBuilderBase entryBuilder;
        private bool firstRow = true;
        private bool finished;

        protected TermbaseCsvParserBase(string filePath, CsvParserSettings parserSettings, IProgressContext progressContext,
            List<ColumnMapping> mappings, List<TBMetaWithValue> defImportMetaValues,
            List<global::RentaZo.Termbase.Common.TBMetaDefinition> tbMetaDefinitions, List<string> tbLangCodes, bool allowAddNewLanguages,
            string imageDirPath, TBImportReport report)
        {
            // The report counts the rows the parser reads.
            parser = new GeneralCsvParser(filePath, parserSettings, progressContext, report);
            this.mappings = mappings;
            this.defImportMetaValues = defImportMetaValues;
            this.tbMetaDefinitions = tbMetaDefinitions;
            this.tbLangCodes = tbLangCodes;
            this.allowAddNewLanguages = allowAddNewLanguages;
            this.imageDirPath = imageDirPath;
            this.report = report;
            entryBuilder = CreateTBEntryBuilder();
            report.EntryWithErrorNum = report.EntryNum = 0;
        }

        protected int RowIndex => parser.RowIndex;

        protected abstract TermbaseEntryBuilderBase CreateTBEntryBuilder();

        /// <summary>Returns the entry a row completes, or null while the entry goes on in the next rows.</summary>
        protected abstract ParsedTBEntry ProcessRow(string[] fields);

        /// <summary>Returns the entry still open when the file ends, if any.</summary>
        protected abstract ParsedTBEntry FileEnded();

        /// <summary>Null once the file is used up.</summary>
        public ParsedTBEntry ReadNextEntry()
        {
            if (finished)
                return null;
            while (parser.ReadNextRow(out string[] fields))
            {
                if (firstRow)
                {
                    firstRow = false;
                    if (parser.Settings.FirstRowIsHeader)
                        continue;
                }
                ParsedTBEntry parsedEntry = ProcessRow(fields);
                if (parsedEntry != null)
                    return parsedEntry;
            }
            finished = true;
            return FileEnded();
        }

        public bool MappingAllowsImportMeta(string metaName, TBMetaLevel level)
        {
            return mappings.Any(m => m.MappingState == ColumnMappingState.Mapped &&
                ((m.SelectedMappingOption.MappingType == ColumnMappingType.Meta && m.SelectedMappingOption.Meta.Name == metaName && m.SelectedMappingOption.Meta.Level == level) ||
                 (m.SelectedMappingOption.MappingType == ColumnMappingType.Definition && metaName == "Definition" && level == TBMetaLevel.Lang)));
        }

        /// <summary>A field longer than the limit is cut to it, with a warning for the column.</summary>
        protected string AssertMaxFieldLength(string field, ColumnMappingOption mappingOption)
        {
            if (field.Length <= maxFieldLength)
                return field;
            report.CollectLogEntry(TBImportErrorCode.TruncatedAndNotImported, mappingOption.ToString(), "", TBImportLogLevel.Warning);
            return field.Substring(0, maxFieldLength);
        }

        public void Dispose()
        {
            parser.Dispose();
        }
    }
}
