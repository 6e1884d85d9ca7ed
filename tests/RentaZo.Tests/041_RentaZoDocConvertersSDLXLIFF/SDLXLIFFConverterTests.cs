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
    public class SDLXLIFFConverterTests
    {
        // A .sdlxliff through the program's import path (the factory picks the filter by the extension): each seg mrk a
        // row with its target (a confirmed, locked one keeps both); the translated rows go back into the target's mrks.
        [Fact]
        public void ImportsSegmentsAndExportsTranslatedTargets()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sdlx" + Guid.NewGuid())).FullName;
                string path = Path.Combine(dir, "doc.sdlxliff");
                File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\">"
                    + "<file original=\"a.docx\" source-language=\"en-US\" target-language=\"de-DE\"><body>"
                    + "<trans-unit id=\"t1\"><source>Hello world. Bye.</source><seg-source><mrk mtype=\"seg\" mid=\"1\">Hello <g id=\"5\">world</g>.</mrk> "
                    + "<mrk mtype=\"seg\" mid=\"2\">Bye.</mrk></seg-source><target><mrk mtype=\"seg\" mid=\"1\">Hallo <g id=\"5\">Welt</g>.</mrk> <mrk mtype=\"seg\" mid=\"2\"/></target>"
                    + "<sdl:seg-defs><sdl:seg id=\"1\" conf=\"Translated\" locked=\"true\"/><sdl:seg id=\"2\"/></sdl:seg-defs></trans-unit>"
                    + "<trans-unit id=\"t2\" translate=\"no\"><source>Skip</source></trans-unit></body></file></xliff>");
                using (ImportTask task = ImportJob.Run(path, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello world.", "Bye." }, rows.Select(r => r.Source.FinalView.PlainText));
                    Assert.Equal(new[] { "Hallo Welt.", "" }, rows.Select(r => r.Target.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.sdlxliff");
                    ExportJob.Run(task, new List<TranslationRowImpl> { rows[0], ImportJob.Translated(rows[1], "Tschüss.") }, outPath, "doc.sdlxliff");
                    XNamespace x = "urn:oasis:names:tc:xliff:document:1.2";
                    Assert.Equal(new[] { "Hallo Welt.", "Tschüss." }, XDocument.Load(outPath).Descendants(x + "target").Single().Elements(x + "mrk").Select(m => m.Value));
                }
            });
        }
    }
}
