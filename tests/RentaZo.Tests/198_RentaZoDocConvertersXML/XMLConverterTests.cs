using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using Xunit;

namespace RentaZo.Tests
{
    public class XMLConverterTests
    {
        // The filter found by 082's factory for a saved configuration (b inline), on a fresh working folder.
        static XMLConverter Converter(string dir)
        {
            var cfg = (XmlFilterConfiguration_v2)new XMLConverter().GetDefaultConfiguration();
            cfg.AddHandledTag(new XmlTag_v2("b") { Inline = true });
            var ms = new MemoryStream();
            cfg.SaveDataContent(ms);
            var factory = DocConverterFramework.DocumentConverterFactory.DocConverterFactoryInstance;
            var loaded = factory.GetConverterConfigFromXmlText(new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd());
            var conv = (XMLConverter)factory.GetConverterForConfiguration(loaded);
            conv.Configuration = loaded;
            conv.WorkingDirectory = dir;
            conv.WorkingFileName = "doc.xml";
            conv.LanguagePair = new LanguagePair("eng", "ger");
            return conv;
        }

        // Reads the converter's character stream the way the framework's controller does: a section
        // or part break ends a segment (a blank one goes back as part 0), inline tags come from FillTag.
        static List<ExSegment> Import(XMLConverter conv, string path)
        {
            var segs = new List<ExSegment>();
            var text = new StringBuilder();
            var tags = new List<ExITag>();
            int len = 0, n = 0;
            conv.OpenDocument(path, null);
            for (bool end = false; !end;)
            {
                char c = conv.GetNextChar();
                if (c != '\uE033') { text.Append(c); len++; continue; }
                c = conv.GetNextChar();
                if (c >= '\uE010' && c <= '\uE012')
                {
                    var t = conv.FillTag(new ExITag { Type = c == '\uE010' ? ExITagType.Open : c == '\uE011' ? ExITagType.Close : ExITagType.OpenClose });
                    t.pos = text.Length;
                    tags.Add(t);
                    len++;
                }
                else if (c == '\0' || c == '\uE020' || c == '\uE021')
                {
                    end = c == '\0';
                    if (len == 0) continue;
                    if (text.ToString().Trim().Length == 0 && tags.Count == 0)
                        conv.HandleSegmentPartCreated(0, len, 0);
                    else
                    {
                        conv.HandleSegmentPartCreated(++n, len, len);
                        segs.Add(Seg(text.ToString(), tags, n));
                    }
                    text.Clear(); tags.Clear(); len = 0;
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
        public void ImportsSegmentsAndExportsTranslation()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xmlf" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "doc.xml");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<doc>\n  <p>Hello <b>world</b></p>\n  <p>Bye</p>\n</doc>");
            var conv = Converter(dir);
            var segs = Import(conv, src);
            Assert.Equal(new[] { "Hello {Open b}world{Close b}", "Bye" }, segs.Select(Show));

            var tr = new ExSegmentCollection();
            tr.Add(Seg("Hallo Welt", new[] { segs[0].ITags[0], segs[0].ITags[1] }.Select((t, i) => { t.pos = i == 0 ? 6 : 10; return t; }).ToList(), 1));
            tr.Add(Seg("Tschüss", new ExITag[0], 2));
            string outPath = Path.Combine(dir, "out.xml");
            conv.ExportDocument(tr, null, outPath, new DocumentExportInfo("doc.xml", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                    DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept)));

            var back = System.Xml.Linq.XDocument.Load(outPath);
            Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, back.Descendants("p").Select(e => e.Value));
            Assert.Equal("Welt", back.Descendants("b").Single().Value);
        }

        // The filter does not refuse a stray end tag: it logs it (a warning only in an interactive session), breaks there as at any structural tag and goes on.
        [Fact]
        public void ToleratesUnmatchedEndTag()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xmlf" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "doc.xml"), "<doc><p>Hello</x> you</p><p>Bye</p></doc>");
            Assert.Equal(new[] { "Hello", "you", "Bye" }, Import(Converter(dir), Path.Combine(dir, "doc.xml")).Select(Show));
        }
    }
}
