using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class RESXFloodConverterTests
    {
        // The user picks this XML-based RESX filter (.resx files go to 233's RESX filter by extension; the file is named .xml here as 233's configuration cannot be copied yet). The values are rows, the headers are
        // not translated.
        [Fact]
        public void ImportsValuesAndExportsTranslatedResources() => ProgramStart.InNewProgram(RoundTrip);

        // A misspelt encoding in the XML declaration is refused, the error naming it.
        [Fact]
        public void RefusesUnknownEncoding() => ProgramStart.InNewProgram(() => Assert.Contains("'utf-9'", ImportJob.Refused(H3Filters.Write("Strings.xml",
            "<?xml version=\"1.0\" encoding=\"utf-9\"?>\n<root><data name=\"Open\"><value>Open file</value></data></root>"), PickFilter).Message));

        static void PickFilter(ImportTask t) => t.ImportOptions.SetImportConfigAndMetaData(DocumentConverterFactory
            .GetConverterByFilterName("RentaZo.DocConverters.RESXFlood.RESXConverter").GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Custom), true);

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "resx" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "Strings.xml");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root><resheader name=\"resmimetype\"><value>text/microsoft-resx</value></resheader>"
                + "<data name=\"Open\" xml:space=\"preserve\"><value>Open file</value></data><data name=\"Close\" xml:space=\"preserve\"><value>Close</value></data></root>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, PickFilter))
            {
                Assert.Equal(new[] { "Open file", "Close" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(dir, "out.resx");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Datei öffnen"), ImportJob.Translated(rows[1], "Schließen") }, outPath, "Strings.resx");
                var back = XDocument.Load(outPath);
                Assert.Equal(new[] { "Datei öffnen", "Schließen" }, back.Descendants("data").Select(d => d.Element("value").Value));
                Assert.Equal("text/microsoft-resx", back.Descendants("resheader").Single().Value);
            }
        }
    }
}
