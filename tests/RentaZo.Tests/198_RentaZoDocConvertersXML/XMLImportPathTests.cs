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
    }
}
