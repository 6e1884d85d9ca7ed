using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiDelimited;
using Xunit;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Tests
{
    public class MuLiDelimitedWorkbookTests
    {
        static Cell Text(string reference, string text) =>
            new Cell { CellReference = reference, DataType = CellValues.InlineString, InlineString = new InlineString(new Text(text)) };

        // A workbook of one sheet: the header row, the IDs in A, the English texts in B (one a shared string, as Excel writes
        // them), the German column C empty.
        static string WriteWorkbook()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mld" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "strings.xlsx");
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = document.AddWorkbookPart();
                workbook.Workbook = new Workbook();
                workbook.AddNewPart<SharedStringTablePart>().SharedStringTable = new SharedStringTable(new SharedStringItem(new Text("Hello world")));
                WorksheetPart sheet = workbook.AddNewPart<WorksheetPart>();
                sheet.Worksheet = new Worksheet(new SheetData(
                    new Row(Text("A1", "ID"), Text("B1", "English"), Text("C1", "German")) { RowIndex = 1 },
                    new Row(Text("A2", "k1"), new Cell { CellReference = "B2", DataType = CellValues.SharedString, CellValue = new CellValue("0") }) { RowIndex = 2 },
                    new Row(Text("A3", "k2"), Text("B3", "Goodbye")) { RowIndex = 3 }));
                workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Strings" }));
            }
            return path;
        }

        // The filter's settings for the workbook as the user gives them (the file's type picks another filter): a header
        // row, column A the context, B the English source, C its German translation.
        static Action<ImportTask> Columns(string path, string sourceLang) => task =>
        {
            var config = new MuLiDelimitedConfig(path) { FirstRowContainsColumnNames = true, SourceLangCode = sourceLang };
            var sheet = new SheetMappingInfo();
            sheet.AddColumnMeaning("A", new ColumnImportInfo { MeaningRaw = 1 });
            sheet.AddColumnMeaning("B", new ColumnImportInfo { MeaningRaw = 4 });
            sheet.AddColumnMeaning("C", new ColumnImportInfo { MeaningRaw = 5, ForColumn = "B", LanguageCode = "ger" });
            config.ColMappings = new ColumnMappings { SheetMapping = new List<SheetMappingInfo> { sheet } };
            task.ImportOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.Custom), true);
        };

        // The workbook under the filter's settings: each English cell is a row (its context from A); the export writes the
        // translations into the German cells of the workbook, the rest as it was.
        [Fact]
        public void ImportsSourceCellsAndExportsTranslationCells() => ProgramStart.InNewProgram(() =>
        {
            string src = WriteWorkbook();
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, Columns(src, "eng")))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, rows.Select(r => r.Source.FinalView.PlainText));
                Assert.Equal("k1", rows[0].Meta.ContextId);

                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.xlsx");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Tschüss") },
                    outPath, "strings.xlsx");
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(outPath, false))
                {
                    var cells = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c => c.InnerText);
                    Assert.Equal("Hallo Welt", cells["C2"]);
                    Assert.Equal("Tschüss", cells["C3"]);
                    Assert.Equal("k1", cells["A2"]);
                }
            }
        });

        // Settings whose source language is not the project's: the import is refused with the filter's own error.
        [Fact]
        public void RefusesSettingsOfAnotherSourceLanguage() => ProgramStart.InNewProgram(() =>
        {
            string src = WriteWorkbook();
            Assert.Equal(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Import.MismatchingSourceLanguage.Error"),
                ImportJob.Refused(src, Columns(src, "fre")).Message);
        });
    }
}
