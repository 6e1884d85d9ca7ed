using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class XLSXConverterTests
    {
        // A workbook of one sheet "Data": A1 a shared string, A2 a number, B1 an inline string, C1 a formula on the sheet.
        static void MakeXlsx(string path)
        {
            using (var doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var sst = wb.AddNewPart<SharedStringTablePart>();
                sst.SharedStringTable = new SharedStringTable(new SharedStringItem(new Text("Hello world")));
                var ws = wb.AddNewPart<WorksheetPart>();
                ws.Worksheet = new Worksheet(new SheetData(
                    new Row(new Cell { CellReference = "A1", DataType = CellValues.SharedString, CellValue = new CellValue("0") },
                            new Cell { CellReference = "B1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("Bye")) },
                            new Cell { CellReference = "C1", CellFormula = new CellFormula("Data!A2*2") }) { RowIndex = 1 },
                    new Row(new Cell { CellReference = "A2", CellValue = new CellValue("5") }) { RowIndex = 2 }));
                wb.Workbook.AppendChild(new Sheets(new Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "Data" }));
            }
        }

        // The factory picks the XLSX filter by the extension: the sheet name and the two text cells are rows (the number
        // and the formula are not); the export writes the translations into the cells and the sheet name, and the
        // formula that names the sheet follows its new name.
        [Fact]
        public void ImportsTextCellsAndExportsTranslation()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xlsx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "book.xlsx");
                MakeXlsx(src);
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Data", "Hello world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.xlsx");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Daten"), ImportJob.Translated(rows[1], "Hallo Welt"),
                        ImportJob.Translated(rows[2], "Tschüss") }, outPath, "book.xlsx");
                    using (var doc = SpreadsheetDocument.Open(outPath, false))
                    {
                        Assert.Equal("Daten", doc.WorkbookPart.Workbook.Descendants<Sheet>().Single().Name.Value);
                        var cells = doc.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value);
                        // A1 alone uses its shared string: the translation goes into the table.
                        Assert.Equal("Hallo Welt", doc.WorkbookPart.SharedStringTablePart.SharedStringTable.ElementAt(int.Parse(cells["A1"].CellValue.Text)).InnerText);
                        Assert.Equal("Tschüss", cells["B1"].InlineString.InnerText);
                        Assert.Equal("Daten!A2*2", cells["C1"].CellFormula.Text);
                        Assert.Equal("5", cells["A2"].CellValue.Text);
                    }
                }
            });
        }

        // A file with the extension that is no workbook package is refused with the Open XML framework's message.
        [Fact]
        public void RefusesFileThatIsNoPackage()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xlsx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "bad.xlsx");
                File.WriteAllText(src, "This is not a workbook.");
                Assert.Contains(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"), ImportJob.Refused(src).ToString());
            });
        }
    }
}
