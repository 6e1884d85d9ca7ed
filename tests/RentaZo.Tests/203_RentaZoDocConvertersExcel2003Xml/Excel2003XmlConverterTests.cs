using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class Excel2003XmlConverterTests
    {
        // Its files are .xml: the user picks the Excel 2003 XML filter for the file. The cells' data are rows; the
        // workbook's document properties are not translated.
        [Fact]
        public void ImportsCellsAndExportsTranslatedWorkbook() => ProgramStart.InNewProgram(RoundTrip);

        // A misspelt encoding in the XML declaration is refused, the error naming it.
        [Fact]
        public void RefusesUnknownEncoding() => ProgramStart.InNewProgram(() => Assert.Contains("'utf-9'", ImportJob.Refused(H3Filters.Write("book.xml",
            "<?xml version=\"1.0\" encoding=\"utf-9\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"/>"), PickFilter).Message));

        static void PickFilter(ImportTask t) => t.ImportOptions.SetImportConfigAndMetaData(DocumentConverterFactory
            .GetConverterByFilterName("RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter").GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Custom), true);

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "x2003" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "book.xml");
            File.WriteAllText(src, "<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" "
                + "xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\"><Author>Ann</Author></DocumentProperties>"
                + "<Worksheet ss:Name=\"S1\"><Table><Row><Cell><Data ss:Type=\"String\">Apple</Data></Cell><Cell><Data ss:Type=\"String\">Pear</Data></Cell></Row></Table></Worksheet></Workbook>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, PickFilter))
            {
                Assert.Equal(new[] { "Apple", "Pear" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(dir, "out.xml");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Apfel"), ImportJob.Translated(rows[1], "Birne") }, outPath, "book.xml");
                string back = File.ReadAllText(outPath);
                Assert.Contains(">Apfel</Data>", back);
                Assert.Contains(">Birne</Data>", back);
                Assert.Contains("<Author>Ann</Author>", back);
            }
        }
    }
}
