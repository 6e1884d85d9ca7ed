using System;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiXML;
using Xunit;

namespace RentaZo.Tests
{
    public class MuLiXMLConverterTests
    {
        // The filter's configuration with one import rule per language, loaded the way a saved configuration is.
        static MuLiXMLConfig Config()
        {
            var cfg = (MuLiXMLConfig)new MuLiXMLConverter().GetDefaultConfiguration();
            var ms = new MemoryStream();
            cfg.SaveDataContent(ms);
            string rules = "<importrules><importrule langcode=\"eng\"><contentxpath>/doc/u/en</contentxpath></importrule>"
                + "<importrule langcode=\"ger\"><contentxpath>/doc/u/de</contentxpath></importrule></importrules>";
            cfg.LoadDataContent(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(ms.ToArray()).Replace("<importrules />", rules))));
            cfg.CurrentTargetLanguage = "ger";
            cfg.AddHandledTag(new RentaZo.DocConverters.XML.XmlTag_v2("b") { Inline = true });
            return cfg;
        }

        static ParagraphBasedImportResult Import(string dir, string xml, MuLiXMLConfig cfg)
        {
            Directory.CreateDirectory(Path.Combine(dir, "skel"));
            File.WriteAllText(Path.Combine(dir, "doc.xml"), xml);
            var storage = new CommonStorage { Folder = Path.Combine(dir, "common") };
            Directory.CreateDirectory(storage.Folder);
            var pbio = new ParagraphBasedImportOptions(Path.Combine(dir, "doc.xml"), false, new EmptyProgressContext(), Path.Combine(dir, "skel"),
                dir, storage, false, "eng", new[] { "ger" }, null);
            return new MuLiXMLConverter().ImportDocument(pbio, cfg);
        }

        static string Text(SectionText t) =>
            string.Concat(t.Chars.Select(c => c.Char.HasValue ? c.Char.Value.ToString() : c.ITag != null ? "{" + c.ITag.TagType + " " + c.ITag.Name + "}" : "|"));

        [Fact]
        public void ImportsSourceAndTargetAndExportsTranslation()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid());
            var cfg = Config();
            var res = Import(dir, "<doc><u><en>Hello <b>world</b></en><de>Hallo <b>Welt</b></de></u><u><en>Bye</en><de/></u></doc>", cfg);

            Assert.Equal(new[] { "Hello {Open b}world{Close b}", "Bye" }, res.Sections.Select(s => Text(s.Source)));
            Assert.Equal(new[] { "Hallo {Open b}Welt{Close b}", null }, res.Sections.Select(s => s.Target == null ? null : Text(s.Target)));

            var target = new SectionText();
            target.AppendString("Tschüss");
            res.Sections[1] = new TranslatableSection(res.Sections[1].Source, target);
            string outPath = Path.Combine(dir, "out.xml");
            new MuLiXMLConverter().ExportDocument(res.Sections, new ParagraphBasedDocumentExportInfo("doc.xml", Guid.NewGuid(), Guid.NewGuid(),
                new LanguagePair("eng", "ger"), outPath, Path.Combine(dir, "skel"), Path.Combine(dir, "doc.xml"), "u", null,
                new EmptyProgressContext(), null, false), cfg);

            var back = System.Xml.Linq.XDocument.Load(outPath);
            Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, back.Descendants("de").Select(e => e.Value));
            Assert.Equal("Welt", back.Descendants("de").First().Element("b").Value);
            Assert.Equal("Hello world", back.Descendants("en").First().Value);
        }

        [Fact]
        public void RefusesMalformedXml()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid());
            Assert.Throws<System.Xml.XmlException>(() => Import(dir, "<doc><u><en>Hello</de></u>", Config()));
        }
    }
}
