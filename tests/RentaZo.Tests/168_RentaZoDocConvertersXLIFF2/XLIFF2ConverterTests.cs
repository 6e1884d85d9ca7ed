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
    public class XLIFF2ConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:2.0";

        static string Write(string units, string prolog = "")
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xlf2" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "doc.xlf");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + prolog + "<xliff xmlns=\"urn:oasis:names:tc:xliff:document:2.0\" version=\"2.0\" srcLang=\"en\" trgLang=\"de\">"
                + "<file id=\"f1\">" + units + "</file></xliff>");
            return path;
        }

        // The XLIFF filter's examination hands the 2.x file on to the XLIFF 2 filter by name. Two units, one with an inline
        // pc and a placeholder: a row each, with its tags; the export puts the translations, tags and all, into the targets
        // and keeps the sources; the target of a CDATA source (in a group) is written as CDATA.
        [Fact]
        public void ImportsUnitsAndExportsTranslatedTargets() => ProgramStart.InNewProgram(RoundTrip);

        static void RoundTrip()
        {
            string src = Write("<unit id=\"u1\"><segment><source>Hello <pc id=\"1\">big</pc> world<ph id=\"2\"/></source></segment></unit>"
                + "<group id=\"g\"><unit id=\"u2\"><segment><source><![CDATA[Bye]]></source><target></target></segment></unit></group>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(DocConverterNames.XLIFF2, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello big world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                InlineTag[] tags = rows[0].Source.ITags;
                Assert.Equal(3, tags.Length);

                var sb = new SegmentBuilder();
                sb.AppendString("Hallo ");
                sb.AppendInlineTag(tags[0]);
                sb.AppendString("große");
                sb.AppendInlineTag(tags[1]);
                sb.AppendString(" Welt");
                sb.AppendInlineTag(tags[2]);
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.xlf");
                ExportJob.Run(task, new List<TranslationRowImpl> { new TranslationRowImpl(rows[0].Source, sb.ToSegment(), rows[0].Meta, new RowDecorationImpl()),
                    ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.xlf");

                var segments = XDocument.Load(outPath).Descendants(X + "segment").ToList();
                Assert.Equal(new[] { "Hallo große Welt", "Tschüss" }, segments.Select(s => s.Element(X + "target").Value));
                Assert.Equal("große", segments[0].Element(X + "target").Element(X + "pc").Value);
                Assert.Equal("2", (string)segments[0].Element(X + "target").Element(X + "ph").Attribute("id"));
                Assert.IsType<XCData>(segments[1].Element(X + "target").FirstNode);
                Assert.Equal(new[] { "Hello big world", "Bye" }, segments.Select(s => s.Element(X + "source").Value));
            }
        }

        // A DTD (here one declaring an entity) is no node the file model knows: the import stops with its own error.
        [Fact]
        public void RefusesDoctype() => ProgramStart.InNewProgram(Doctype);

        static void Doctype()
        {
            string src = Write("<unit id=\"u1\"><segment><source>Hi</source></segment></unit>", "<!DOCTYPE doc [<!ENTITY p \"Pad\">]>\n");
            Assert.Equal("Unexpected node type.", ImportJob.Refused(src).Message);
        }
    }
}
