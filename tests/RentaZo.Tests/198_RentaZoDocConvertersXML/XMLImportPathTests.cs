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
    }
}
