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
    public class DITAConverterTests
    {
        // A .dita topic goes to the DITA filter by its extension; its built-in XML settings make b an inline tag.
        [Fact]
        public void ImportsTopicAndExportsTranslation() => ProgramStart.InNewProgram(RoundTrip);

        // A paragraph with a stray end tag: the XML filter under the DITA filter does not refuse it; it logs the tag, breaks the
        // paragraph there as at a structural tag and goes on.
        [Fact]
        public void ToleratesStrayEndTagInTopic() => ProgramStart.InNewProgram(() =>
        {
            string src = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dita" + Guid.NewGuid())).FullName, "bad.dita");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<topic id=\"t\"><title>Hello</title><body><p>Good</x> bye</p></body></topic>");
            using (ImportJob.Run(src, out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "Hello", "Good", "bye" }, rows.Select(r => r.Source.FinalView.PlainText));
        });

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dita" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "doc.dita");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<topic id=\"t\"><title>Hello</title><body><p>Press <b>OK</b></p></body></topic>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.DITA.DITAConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello", "Press OK" }, rows.Select(r => r.Source.FinalView.PlainText));
                Assert.Equal(2, rows[1].Source.ITags.Length);
                string outPath = Path.Combine(dir, "out.dita");
                var sb = new SegmentBuilder();
                sb.AppendString("Drücken Sie ");
                sb.AppendInlineTag(rows[1].Source.ITags[0]);
                sb.AppendString("OK");
                sb.AppendInlineTag(rows[1].Source.ITags[1]);
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo"),
                    new TranslationRowImpl(rows[1].Source, sb.ToSegment(), rows[1].Meta, new RowDecorationImpl()) }, outPath, "doc.dita");
                var back = XDocument.Load(outPath);
                Assert.Equal("Hallo", back.Descendants("title").Single().Value);
                Assert.Equal("Drücken Sie OK", back.Descendants("p").Single().Value);
                Assert.Equal("OK", back.Descendants("b").Single().Value);
            }
        }
    }
}
