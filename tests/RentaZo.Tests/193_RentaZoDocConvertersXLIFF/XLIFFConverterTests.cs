using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class XLIFFConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        // Units marked translate="no" are left out of the import.
        static XLIFFConverter Converter(string dir) => new XLIFFConverter
        {
            Configuration = new XLIFFConverterConfiguration { ImportNoTranslateTransunits = false },
            WorkingDirectory = dir, WorkingFileName = "doc.xlf", LanguagePair = new LanguagePair("eng", "ger")
        };

        static string Write(string dir, string body)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "doc.xlf");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">" + body + "</xliff>");
            return path;
        }

        // Reads the character stream as the framework's controller does: a section break ends a segment, FillTag gives the tags.
        static List<ExSegment> Import(XLIFFConverter conv, string path)
        {
            var segs = new List<ExSegment>();
            var text = new StringBuilder();
            var tags = new List<ExITag>();
            int len = 0;
            conv.OpenDocument(path, null);
            for (bool end = false; !end;)
            {
                char c = conv.GetNextChar();
                if (c != '\uE033') { text.Append(c); len++; continue; }
                c = conv.GetNextChar();
                if (c >= '\uE010' && c <= '\uE012')
                {
                    var t = conv.FillTag(new ExITag());
                    t.pos = text.Length;
                    tags.Add(t);
                    len++;
                }
                else if (c == '\0' || c == '\uE020')
                {
                    end = c == '\0';
                    if (len == 0) continue;
                    conv.HandleSegmentPartCreated(segs.Count + 1, len, len);
                    segs.Add(Seg(text.ToString(), tags, segs.Count + 1));
                    text.Clear(); tags = new List<ExITag>(); len = 0;
                }
            }
            conv.ImportFinished();
            return segs;
        }

        static ExSegment Seg(string text, IEnumerable<ExITag> tags, int part)
        {
            var s = new ExSegment();
            s.resetText(text);
            foreach (var t in tags) s.AddTag(t);
            s.AddTag(new ExSegmentPart(part.ToString()) { pos = text.Length });
            return s;
        }

        static string Show(ExSegment s) =>
            s.ITags.OrderByDescending(g => g.pos).Aggregate(s.Text, (t, g) => t.Insert(g.pos, "{" + g.Type + " " + g.Name + "}"));

        [Fact]
        public void ImportsTransUnitsAndExportsTranslatedTargets()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            string dir = Path.Combine(Path.GetTempPath(), "xlf" + Guid.NewGuid());
            string src = Write(dir, "<file original=\"a.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>"
                + "<trans-unit id=\"1\"><source><g id=\"1\">Hello</g> world<x id=\"2\"/></source></trans-unit>"
                + "<trans-unit id=\"2\" translate=\"no\"><source>Keep</source></trans-unit>"
                + "<trans-unit id=\"3\"><source>Bye</source></trans-unit></body></file>");
            var conv = Converter(dir);
            var segs = Import(conv, src);
            Assert.Equal(new[] { "{Open g}Hello{Close g} world{OpenClose x}", "Bye" }, segs.Select(Show));

            var tr = new ExSegmentCollection();
            var t = segs[0].ITags;
            t[0].pos = 0; t[1].pos = 5; t[2].pos = 10;
            tr.Add(Seg("Hallo Welt", t, 1));
            tr.Add(Seg("Tschüss", new ExITag[0], 2));
            string outPath = Path.Combine(dir, "out.xlf");
            conv.ExportDocument(tr, null, outPath, new DocumentExportInfo("doc.xlf", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                    DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept)));

            var back = XDocument.Load(outPath);
            var units = back.Descendants(X + "trans-unit").ToList();
            Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, new[] { units[0], units[2] }.Select(u => u.Element(X + "target").Value));
            Assert.Equal("Hallo", units[0].Element(X + "target").Element(X + "g").Value);
            Assert.NotNull(units[0].Element(X + "target").Element(X + "x"));
            Assert.Null(units[1].Element(X + "target"));
            Assert.Equal("Hello world", units[0].Element(X + "source").Value);
        }

        [Fact]
        public void RefusesFileWithoutOriginal()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xlf" + Guid.NewGuid());
            string src = Write(dir, "<file source-language=\"en\"><body><trans-unit id=\"1\"><source>Hi</source></trans-unit></body></file>");
            var ex = Assert.Throws<Exception>(() => Import(Converter(dir), src));
            Assert.Equal("Original attribute missing from file tag.", ex.Message);
        }
    }
}
