using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MicrosoftVisioCharts;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class MicrosoftVisioChartsConverterTests
    {
        static readonly XNamespace V = "http://schemas.microsoft.com/visio/2003/core";

        // The user turns the stencil data off: the masters' texts are left out, the page shapes' texts are rows (not their
        // cells); the export writes the translations into the shapes and keeps the master's text.
        [Fact]
        public void ImportsShapeTextsWithoutStencilsAndExportsTranslation() => ProgramStart.InNewProgram(RoundTrip);

        // A misspelt encoding in the XML declaration is refused, the error naming it.
        [Fact]
        public void RefusesUnknownEncoding() => ProgramStart.InNewProgram(() => Assert.Contains("'utf-9'", ImportJob.Refused(H3Filters.Write("chart.vdx",
            "<?xml version=\"1.0\" encoding=\"utf-9\"?>\n<VisioDocument xmlns=\"http://schemas.microsoft.com/visio/2003/core\"><Pages/></VisioDocument>")).Message));

        static void NoStencils(ImportTask t) => t.ImportOptions.SetImportConfigAndMetaData(
            new MicrosoftVisioChartsConfig("Visio", null) { ImportDocumentStencilData = false }, new ImportMetaData(MetaDataType.Custom), true);

        // A shape's text as Visio writes it: its character and paragraph formats referred to by index.
        static string Shape(int id, string text) => "<Shape ID=\"" + id + "\"><XForm><PinX>1.5</PinX></XForm><Text><cp IX=\"0\"/><pp IX=\"0\"/>" + text + "</Text></Shape>";

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vdx" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "chart.vdx");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<VisioDocument xmlns=\"http://schemas.microsoft.com/visio/2003/core\">"
                + "<DocumentProperties><Creator>Ann</Creator></DocumentProperties><Masters><Master ID=\"0\"><Shapes>" + Shape(1, "Stencil") + "</Shapes></Master></Masters>"
                + "<Pages><Page ID=\"0\"><Shapes>" + Shape(2, "Hello") + Shape(3, "World") + "</Shapes></Page></Pages></VisioDocument>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, NoStencils))
            {
                Assert.Equal("RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello", "World" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(dir, "out.vdx");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo"), ImportJob.Translated(rows[1], "Welt") }, outPath, "chart.vdx");
                Assert.Equal(new[] { "Stencil", "Hallo", "Welt" }, XDocument.Load(outPath).Descendants(V + "Text").Select(t => t.Value));
                Assert.Equal(new[] { "0", "0", "0" }, XDocument.Load(outPath).Descendants(V + "cp").Select(c => c.Attribute("IX").Value));
            }
        }
    }
}
