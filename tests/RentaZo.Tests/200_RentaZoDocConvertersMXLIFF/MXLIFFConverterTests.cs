using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MXLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class MXLIFFConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        static string Write(string groups)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mxlf" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "doc.mxliff");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" "
                + "xmlns:m=\"http://www.memsource.com/mxlf/2.0\" version=\"1.2\" m:level=\"1\"><file original=\"doc.txt\" source-language=\"en\" "
                + "target-language=\"de\" datatype=\"plaintext\"><body>" + groups + "</body></file></xliff>");
            return path;
        }

        // Two groups of a unit each, one with a bold run, one with a mark whose code the unit's metadata gives: a row each;
        // the export writes the translations (the mark as the format writes it) into the targets and keeps the sources.
        [Fact]
        public void ImportsUnitsAndExportsTranslatedTargets() => ProgramStart.InNewProgram(RoundTrip);

        static void RoundTrip()
        {
            string src = Write("<group id=\"0\"><trans-unit id=\"a\" m:confirmed=\"0\" m:trans-origin=\"null\"><source>Hello {b&gt;big&lt;b} world</source><target></target></trans-unit></group>"
                + "<group id=\"1\"><trans-unit id=\"b\" m:confirmed=\"0\"><source>Bye{1}</source><target></target>"
                + "<m:tunit-metadata><m:mark id=\"1\"><m:type>code</m:type><m:content>&lt;br/&gt;</m:content></m:mark></m:tunit-metadata></trans-unit></group>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(DocConverterNames.MXLIFF, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello big world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                Assert.Single(rows[1].Source.ITags);

                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.mxliff");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Tschüss") },
                    outPath, "doc.mxliff");

                var units = XDocument.Load(outPath).Descendants(X + "trans-unit").ToList();
                Assert.Equal(new[] { "Hallo Welt", "Tschüss{1}" }, units.Select(u => u.Element(X + "target").Value));
                Assert.Equal(new[] { "Hello {b>big<b} world", "Bye{1}" }, units.Select(u => u.Element(X + "source").Value));
            }
        }

        // Structural joins: a unit joined with {j} is one row whose parts a structural tag parts; the translation's parts go
        // back to their own places in the target, the join sign between them.
        [Fact]
        public void StructuralJoinKeepsTheParts() => ProgramStart.InNewProgram(Structural);

        static void Structural()
        {
            string src = Write("<group id=\"0\"><trans-unit id=\"a\"><source>One.{j}Two.</source><target></target></trans-unit></group>");
            var config = new MXLIFFConfiguration { JoinTagOption = JoinTagOptions.Structural };
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                t => t.ImportOptions.SetImportConfigAndMetaData(config, new RentaZo.DocConverterFramework.Sdk.ImportMetaData(RentaZo.DocConverterFramework.Sdk.MetaDataType.Custom), true)))
            {
                TranslationRowImpl row = Assert.Single(rows);
                Assert.Equal(1, row.Source.NumberOfStructuralTags);
                var sb = new SegmentBuilder();
                sb.AppendString("Eins.");
                sb.AppendStructuralTag();
                sb.AppendString("Zwei.");
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.mxliff");
                ExportJob.Run(task, new List<TranslationRowImpl> { new TranslationRowImpl(row.Source, sb.ToSegment(), row.Meta, new RowDecorationImpl()) }, outPath, "doc.mxliff");
                Assert.Equal("Eins.{j}Zwei.", XDocument.Load(outPath).Descendants(X + "target").Single().Value);
            }
        }

        // A group without an id: the import stops with the filter's own error.
        [Fact]
        public void RefusesGroupWithoutId() => ProgramStart.InNewProgram(() =>
            Assert.Equal("Group tag without id attribute.", ImportJob.Refused(Write("<group><trans-unit id=\"a\"><source>Hi</source></trans-unit></group>")).Message));
    }
}
