using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Visio;
using Xunit;

namespace RentaZo.Tests
{
    public class VisioConverterTests
    {
        static readonly XNamespace V = "http://schemas.microsoft.com/office/visio/2012/main";
        const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(text);
        }

        static string Rels(string type, string target) =>
            "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + Rel + type + "\" Target=\"" + target + "\"/></Relationships>";

        // A drawing of one page with one shape whose text is the given one.
        static string MakeVsdx(string dir, string text)
        {
            string path = Path.Combine(dir, "doc.vsdx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/visio/document.xml\" ContentType=\"application/vnd.ms-visio.drawing.main+xml\"/></Types>");
                Entry(zip, "_rels/.rels", Rels("document", "visio/document.xml"));
                Entry(zip, "visio/document.xml", "<VisioDocument xmlns=\"" + V.NamespaceName + "\"/>");
                Entry(zip, "visio/_rels/document.xml.rels", Rels("pages", "pages/pages.xml"));
                Entry(zip, "visio/pages/pages.xml", "<Pages xmlns=\"" + V.NamespaceName + "\" xmlns:r=\"" + Rel.TrimEnd('/') + "\"><Page ID=\"0\" Name=\"Page-1\"><Rel r:id=\"rId1\"/></Page></Pages>");
                Entry(zip, "visio/pages/_rels/pages.xml.rels", Rels("page", "page1.xml"));
                Entry(zip, "visio/pages/page1.xml", "<PageContents xmlns=\"" + V.NamespaceName + "\"><Shapes><Shape ID=\"1\" Type=\"Shape\"><Text>" + text + "</Text></Shape></Shapes></PageContents>");
            }
            return path;
        }

        // A space before a one-letter last word stays in the source; a space that opens the text is kept as the
        // text's starting whitespace, which export puts back before the translation as the program's export does.
        [Theory]
        [InlineData("Hello world", "Hello world", "Hallo Welt", "Hallo Welt")]
        [InlineData("Page 1", "Page 1", "Seite 1", "Seite 1")]
        [InlineData(" a", "a", "b", " b")]
        public void ImportsShapeTextAndExportsTranslation(string text, string source, string translation, string exported)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vsdx" + Guid.NewGuid())).FullName;
            Directory.CreateDirectory(Path.Combine(dir, "skel"));
            string src = MakeVsdx(dir, text);
            var cfg = (ParagraphBasedConverterConfigBase)new VisioConverter().GetDefaultConfiguration();
            var storage = new CommonStorage { Folder = Directory.CreateDirectory(Path.Combine(dir, "common")).FullName };
            var res = new VisioConverter().ImportDocument(new ParagraphBasedImportOptions(src, false, new EmptyProgressContext(), Path.Combine(dir, "skel"),
                dir, storage, false, "eng", new[] { "ger" }, null), cfg);

            var section = res.Sections.Single();
            Assert.Equal(source, string.Concat(section.Source.Chars.Select(c => c.Char.HasValue ? c.Char.Value.ToString() : "{" + c.ITag?.TagType + "}")));

            var target = section.MetaList[0].StartingWs.Clone();
            target.AppendString(translation);
            res.Sections[0] = new TranslatableSection(section.Source, target);
            string outPath = Path.Combine(dir, "out.vsdx");
            new VisioConverter().ExportDocument(res.Sections, new ParagraphBasedDocumentExportInfo("doc.vsdx", Guid.NewGuid(), Guid.NewGuid(),
                new LanguagePair("eng", "ger"), outPath, Path.Combine(dir, "skel"), src, "u", null, new EmptyProgressContext(), null, false), cfg);

            using (var zip = ZipFile.OpenRead(outPath))
                Assert.Equal(exported, XDocument.Load(zip.GetEntry("visio/pages/page1.xml").Open()).Descendants(V + "Text").Single().Value);
        }
    }
}
