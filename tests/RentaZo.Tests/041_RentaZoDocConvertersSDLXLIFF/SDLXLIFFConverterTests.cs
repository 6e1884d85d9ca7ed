using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.SDLXLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class SDLXLIFFConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        static ParagraphBasedImportResult Import(string dir, string body)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "doc.sdlxliff");
            File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\">"
                + "<file original=\"a.docx\" source-language=\"en-US\" target-language=\"de-DE\"><body>" + body + "</body></file></xliff>");
            var storage = new CommonStorage { Folder = Path.Combine(dir, "common") };
            var pbio = new ParagraphBasedImportOptions(path, false, new EmptyProgressContext(), Path.Combine(dir, "skel"),
                dir, storage, false, "eng", new[] { "ger" }, null);
            return new SDLXLIFFConverter().ImportDocument(pbio, new SDLXLIFFConfig());
        }

        static string Text(SectionText t) =>
            t == null ? null : string.Concat(t.Chars.Select(c => c.Char.HasValue ? c.Char.Value.ToString() : "{" + c.ITag.TagType + " " + c.ITag.Name + "}"));

        [Fact]
        public void ImportsSegmentsAndExportsTranslatedTargets()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sdlx" + Guid.NewGuid());
            var res = Import(dir, "<trans-unit id=\"t1\"><source>Hello world. Bye.</source><seg-source><mrk mtype=\"seg\" mid=\"1\">Hello <g id=\"5\">world</g>.</mrk> "
                + "<mrk mtype=\"seg\" mid=\"2\">Bye.</mrk></seg-source><target><mrk mtype=\"seg\" mid=\"1\">Hallo <g id=\"5\">Welt</g>.</mrk> <mrk mtype=\"seg\" mid=\"2\"/></target>"
                + "<sdl:seg-defs><sdl:seg id=\"1\" conf=\"Translated\" locked=\"true\"/><sdl:seg id=\"2\"/></sdl:seg-defs></trans-unit>"
                + "<trans-unit id=\"t2\" translate=\"no\"><source>Skip</source></trans-unit>");

            Assert.Equal(new[] { "Hello {Open g}world{Close g}.", "Bye." }, res.Sections.Select(s => Text(s.Source)));
            Assert.Equal(new[] { "Hallo {Open g}Welt{Close g}.", null }, res.Sections.Select(s => Text(s.Target)));
            Assert.True(res.Sections[0].MetaList[0].Locked);
            Assert.Equal(3000, res.Sections[0].MetaList[0].TranslationState);
            Assert.Equal("t1", res.Sections[1].MetaList[0].Context);

            var target = new SectionText();
            target.AppendString("Tschüss.");
            res.Sections[1] = new TranslatableSection(res.Sections[1].Source, target);
            string outPath = Path.Combine(dir, "out.sdlxliff");
            new SDLXLIFFConverter().ExportDocument(res.Sections, new ParagraphBasedDocumentExportInfo("doc.sdlxliff", Guid.NewGuid(), Guid.NewGuid(),
                new LanguagePair("eng", "ger"), outPath, Path.Combine(dir, "skel"), null, "u", null, new EmptyProgressContext(), null, false), new SDLXLIFFConfig());

            var mrks = XDocument.Load(outPath).Descendants(X + "target").Single().Elements(X + "mrk").ToList();
            Assert.Equal(new[] { "Hallo Welt.", "Tschüss." }, mrks.Select(m => m.Value));
            Assert.Equal("5", mrks[0].Element(X + "g").Attribute("id").Value);
        }
    }
}
