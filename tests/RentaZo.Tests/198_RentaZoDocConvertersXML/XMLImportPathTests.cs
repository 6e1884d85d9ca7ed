using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework;
using Xunit;

namespace RentaZo.Tests
{
    public class XMLImportPathTests
    {
        // An .xml file through the program's import path (the factory picks the XML filter and its default configuration):
        // each paragraph a row; the translated rows go back into the elements.
        [Fact]
        public void ImportsAndExports()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "xmlp" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                string src = Path.Combine(dir, "doc.xml");
                File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<doc>\n  <p>Hello world</p>\n  <p>Bye</p>\n</doc>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.xml");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.xml");
                    Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, System.Xml.Linq.XDocument.Load(outPath).Descendants("p").Select(e => e.Value));
                }
            });
        }

        // A space beside an entity is text of the paragraph, as beside an inline tag: the XML and the HTML filter keep each
        // paragraph in one row, and the export (the sources as their translations) writes the input back, the numeric
        // reference as its character (the filters import it as the character, the file is UTF-8).
        [Fact]
        public void KeepsSpaceBesideEntityInRow() => ProgramStart.InNewProgram(() =>
        {
            foreach (var (name, head, tail) in new[] { ("doc.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<doc>\n", "</doc>\n"),
                ("page.html", "<html><head><meta charset=\"utf-8\"></head><body>\n", "</body></html>\n") })
            {
                string text = head + "<p>Tom &amp; Jerry</p>\n<p>Caf&#233; and &lt;tea&gt;</p>\n" + tail;
                using (ImportTask task = ImportJob.Run(H3Filters.Write(name, text), out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Tom & Jerry", "Café and <tea>" }, H3Filters.Sources(rows));
                    string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out_" + name);
                    ExportJob.Run(task, rows.Select(r => new TranslationRowImpl(r.Source, r.Source, r.Meta, new RowDecorationImpl())).ToList(), outPath, name);
                    Assert.Equal(text.Replace("&#233;", "é"), File.ReadAllText(outPath));
                }
            }
        });

        // A TTML paragraph timed in frames (24 a second) gets the subtitle preview's id with its times in hundredths:
        // frame 12 is half a second, frame 6 a quarter.
        [Fact]
        public void GivesTtmlFrameTimesInHundredths() => ProgramStart.InNewProgram(() =>
        {
            string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<tt xmlns=\"http://www.w3.org/ns/ttml\"><body><div>\n"
                + "<p begin=\"00:00:01:12\" end=\"00:00:02:06\">Hello</p>\n</div></body></tt>\n";
            using (ImportTask task = ImportJob.Run(H3Filters.Write("subs.xml", text), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello" }, H3Filters.Sources(rows));
                Assert.Contains("rentaZoSubtitlePlugin|00:00:01.50|00:00:02.25", task.ExternalPreviewInfo.PreviewIdsByStructuralLabels.Values);
            }
        });

        // An inline tag's attribute value that ends with an ampersand keeps it: the export (the sources as their
        // translations) writes the link back with it, escaped.
        [Fact]
        public void KeepsTrailingAmpersandInTagAttribute() => ProgramStart.InNewProgram(() =>
        {
            string text = "<html><head><meta charset=\"utf-8\"></head><body>\n<p>See <a href=\"page?x=1&\">this</a> page</p>\n</body></html>\n";
            using (ImportTask task = ImportJob.Run(H3Filters.Write("page.html", text), out List<TranslationRowImpl> rows))
            {
                string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out_page.html");
                ExportJob.Run(task, rows.Select(r => new TranslationRowImpl(r.Source, r.Source, r.Meta, new RowDecorationImpl())).ToList(), outPath, "page.html");
                Assert.Contains("<p>See <a href=\"page?x=1&amp;\">this</a> page</p>", File.ReadAllText(outPath));
            }
        });
    }
}
