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
    public class WPMLXLIFFConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        static string Write(string units)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wpml" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "post.xliff");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" version=\"1.2\">"
                + "<file original=\"https://example.org/?p=1\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\">"
                + "<header><tool tool-id=\"wpml\" tool-name=\"WPML\"/></header><body>" + units + "</body></file></xliff>");
            return path;
        }

        // A file WPML wrote goes from the XLIFF filter's examination to this filter: a row a unit (the CDATA's HTML text, an
        // inline element as tags); the export writes the translations into the targets, the CDATA as CDATA.
        [Fact]
        public void ImportsUnitsAndExportsTranslatedTargets() => ProgramStart.InNewProgram(() =>
        {
            string src = Write("<trans-unit id=\"title\" datatype=\"html\"><source><![CDATA[Hello <b>world</b>]]></source><target><![CDATA[Hello <b>world</b>]]></target></trans-unit>"
                + "<trans-unit id=\"body\"><source>Good <g id=\"1\">bye</g></source></trans-unit>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(DocConverterNames.WPMLXLIFF, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello <b>world</b>", "Good bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                Assert.Equal(2, rows[1].Source.ITags.Length);

                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.xliff");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo <b>Welt</b>"), ImportJob.Translated(rows[1], "Tschüss") },
                    outPath, "post.xliff");

                string xml = File.ReadAllText(outPath);
                Assert.Contains("<target><![CDATA[Hallo <b>Welt</b>]]></target>", xml);
                var units = XDocument.Load(outPath).Descendants(X + "trans-unit").ToList();
                Assert.Equal("Tschüss", units[1].Element(X + "target").Value);
                Assert.Equal("1", units[1].Element(X + "target").Element(X + "g").Attribute("id").Value);
                Assert.Equal("Good bye", units[1].Element(X + "source").Value);
            }
        });

        // A unit without an id: the import stops with the filter's own error.
        [Fact]
        public void RefusesUnitWithoutId() => ProgramStart.InNewProgram(() =>
            Assert.Equal("Trans-unit tag without id attribute.", ImportJob.Refused(Write("<trans-unit><source>Hi</source></trans-unit>")).Message));
    }
}
