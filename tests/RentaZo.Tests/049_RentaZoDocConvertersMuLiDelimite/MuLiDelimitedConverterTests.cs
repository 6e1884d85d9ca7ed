using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiDelimited;
using Xunit;

namespace RentaZo.Tests
{
    public class MuLiDelimitedConverterTests
    {
        // The column meanings as the filter's settings give them (the import examiners ask the user for them): a header
        // row, column A the context, B the English source, C its German translation.
        private static void Columns(ImportTask task)
        {
            var config = (MuLiDelimitedConfig)task.ImportOptions.ImportConfig;
            config.CsvConfig.Separator = ',';
            config.FirstRowContainsColumnNames = true;
            config.SourceLangCode = "eng";
            var sheet = new SheetMappingInfo();
            sheet.AddColumnMeaning("A", new ColumnImportInfo { MeaningRaw = 1 });
            sheet.AddColumnMeaning("B", new ColumnImportInfo { MeaningRaw = 4 });
            sheet.AddColumnMeaning("C", new ColumnImportInfo { MeaningRaw = 5, ForColumn = "B", LanguageCode = "ger" });
            config.ColMappings = new ColumnMappings { SheetMapping = new List<SheetMappingInfo> { sheet } };
        }

        // The delimited filter picked by the factory for a .csv file, configured: each source cell is a row (its context
        // from column A); the export writes the translations into the German column, the rest of the file as it was.
        [Fact]
        public void ImportsSourceColumnAndExportsTranslationColumn() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("strings.csv", "ID,English,German\r\nk1,Hello world,\r\nk2,\"Goodbye, friend\",\r\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, Columns))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye, friend" }, H3Filters.Sources(rows));
                Assert.Equal("k1", rows[0].Meta.ContextId);
                Assert.Equal("ID,English,German\nk1,Hello world,Hallo Welt\nk2,\"Goodbye, friend\",\"Tschüss, Freund\"\n",
                    H3Filters.Export(task, rows, "Hallo Welt", "Tschüss, Freund"));
            }
        });

        // A condition column (D, its value "skip" leaves the row out) and a translation already in the file: the row with the
        // condition's value gives no row, the filled translation is the row's target, confirmed as the import mode says.
        [Fact]
        public void LeavesOutConditionRowsAndTakesFilledTranslation() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("strings.csv", "ID,English,German,State\r\nk1,Hello world,Hallo Welt,\r\nk2,Goodbye,,skip\r\nk3,Thanks,,\r\n");
            void configure(ImportTask task)
            {
                Columns(task);
                var config = (MuLiDelimitedConfig)task.ImportOptions.ImportConfig;
                config.TrgImportMode = 1;
                var condition = new ColumnImportInfo { MeaningRaw = 3 };
                condition.ConditionStrings.Add("skip");
                config.ColMappings[0].AddColumnMeaning("D", condition);
            }
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, configure))
            {
                Assert.Equal(new[] { "Hello world", "Thanks" }, H3Filters.Sources(rows));
                Assert.Equal("Hallo Welt", rows[0].Target.FinalView.PlainText);
                Assert.True(rows[0].__Decoration.Locked);
                Assert.Equal("", rows[1].Target.FinalView.PlainText);
            }
        });

        // The condition's value in quotes in the file ("skip", as a spreadsheet program may write it) leaves the row out
        // as well: the field is compared without its quotes.
        [Fact]
        public void LeavesOutConditionRowsWithQuotedValue() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("strings.csv", "ID,English,German,State\r\nk1,Hello world,,\r\nk2,Goodbye,,\"skip\"\r\n");
            void configure(ImportTask task)
            {
                Columns(task);
                var condition = new ColumnImportInfo { MeaningRaw = 3 };
                condition.ConditionStrings.Add("skip");
                ((MuLiDelimitedConfig)task.ImportOptions.ImportConfig).ColMappings[0].AddColumnMeaning("D", condition);
            }
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, configure))
            {
                Assert.Equal(new[] { "Hello world" }, H3Filters.Sources(rows));
            }
        });

        // A row with a field more than the header is refused with the reader's field count error.
        [Fact]
        public void RefusesRowWithOtherFieldCount() => ProgramStart.InNewProgram(() =>
            Assert.IsType<FormatException>(ImportJob.Refused(H3Filters.Write("strings.csv", "ID,English,German\r\nk1,Hello,world,\r\n"), Columns)));
    }
}
