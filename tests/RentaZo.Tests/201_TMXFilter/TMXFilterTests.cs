using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class TMXFilterTests
    {
        // The factory picks the TMX filter by the extension; each unit is a row with its English source (inline elements
        // as tags) and its German target (a unit with none gets an empty one); the export writes the targets into the
        // units' German variants, adding the missing one.
        [Fact]
        public void ImportsUnitsAndExportsTranslations()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tmx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.tmx");
                File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?><tmx version=\"1.4\"><header srclang=\"en-US\" datatype=\"plaintext\" segtype=\"sentence\"/><body>"
                    + "<tu tuid=\"1\"><tuv xml:lang=\"en-US\"><seg>Hello <ph x=\"1\">{1}</ph> world.</seg></tuv><tuv xml:lang=\"de-DE\"><seg>Hallo Welt.</seg></tuv></tu>"
                    + "<tu tuid=\"2\"><tuv xml:lang=\"en-US\"><seg>Bye.</seg></tuv></tu></body></tmx>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello  world.", "Bye." }, rows.Select(r => r.Source.FinalView.PlainText));
                    Assert.Single(rows[0].Source.ITags);
                    Assert.Equal(new[] { "Hallo Welt.", "" }, rows.Select(r => r.Target.FinalView.PlainText));

                    string outPath = Path.Combine(dir, "out.tmx");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt."), ImportJob.Translated(rows[1], "Tschüss.") }, outPath, "doc.tmx");
                    var german = XDocument.Load(outPath).Descendants("tuv").Where(t => ((string)t.Attribute(XNamespace.Xml + "lang")).StartsWith("de"));
                    Assert.Equal(new[] { "Hallo Welt.{1}", "Tschüss." }, german.Select(t => t.Element("seg").Value));
                    Assert.Single(german.First().Descendants("ph"));
                }
            });
        }

        // A file with the extension that is no TMX is refused with the filter's own message.
        [Fact]
        public void RefusesFileThatIsNoTmx()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tmx" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "bad.tmx");
                File.WriteAllText(src, "<html><body>Not a memory</body></html>");
                Assert.Contains(string.Format(RentaZoResourceManager.Instance.GetString("TMXFilter.NotTmxFile"), "bad.tmx"), ImportJob.Refused(src).ToString());
            });
        }
    }
}
