using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class FreeMindConverterTests
    {
        // A mind map's node texts (the TEXT attribute) are rows; the export writes the translations into the attributes.
        [Fact]
        public void ImportsNodeTextsAndExportsTranslatedMap() => ProgramStart.InNewProgram(RoundTrip);

        // A misspelt encoding in the XML declaration is refused, the error naming it.
        [Fact]
        public void RefusesUnknownEncoding() => ProgramStart.InNewProgram(() => Assert.Contains("'utf-9'", ImportJob.Refused(H3Filters.Write("map.mm",
            "<?xml version=\"1.0\" encoding=\"utf-9\"?>\n<map version=\"1.0.1\"><node TEXT=\"Plans\" ID=\"a\"/></map>")).Message));

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mm" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "map.mm");
            File.WriteAllText(src, "<map version=\"1.0.1\"><node TEXT=\"Plans\" ID=\"a\"><font NAME=\"Sans\" SIZE=\"12\"/><node TEXT=\"Holiday\" ID=\"b\"/></node></map>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.FreeMind.FreeMindConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Plans", "Holiday" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(dir, "out.mm");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Pläne"), ImportJob.Translated(rows[1], "Urlaub") }, outPath, "map.mm");
                Assert.Equal(new[] { "Pläne", "Urlaub" }, XDocument.Load(outPath).Descendants("node").Select(n => (string)n.Attribute("TEXT")));
            }
        }
    }
}
