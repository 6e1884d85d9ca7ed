using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiXML;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class MuLiXMLConverterTests
    {
        // The filter's configuration with one import rule per language, loaded the way a saved configuration is.
        static MuLiXMLConfig Config() =>
            Config("<importrules><importrule langcode=\"eng\"><contentxpath>/doc/u/en</contentxpath></importrule>"
                + "<importrule langcode=\"ger\"><contentxpath>/doc/u/de</contentxpath></importrule></importrules>");

        // The filter's configuration with the given import rules.
        static MuLiXMLConfig Config(string rules)
        {
            var cfg = (MuLiXMLConfig)new MuLiXMLConverter().GetDefaultConfiguration();
            var ms = new MemoryStream();
            cfg.SaveDataContent(ms);
            cfg.LoadDataContent(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(ms.ToArray()).Replace("<importrules />", rules))));
            cfg.CurrentTargetLanguage = "ger";
            cfg.AddHandledTag(new RentaZo.DocConverters.XML.XmlTag_v2("b") { Inline = true });
            return cfg;
        }

        // An .xml file through the program's import path, the MuLiXML configuration chosen in the import dialog: each
        // unit a row with the target language's text; the translated rows go back into the target elements.
        [Fact]
        public void ImportsSourceAndTargetAndExportsTranslation()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.xml");
                File.WriteAllText(src, "<doc><u><en>Hello <b>world</b></en><de>Hallo <b>Welt</b></de></u><u><en>Bye</en><de/></u></doc>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                    t => t.ImportOptions.SetImportConfigAndMetaData(Config(), new ImportMetaData(MetaDataType.Custom), true)))
                {
                    Assert.Equal(new[] { "Hello world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    Assert.Equal(new[] { "Hallo Welt", "" }, rows.Select(r => r.Target.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.xml");
                    ExportJob.Run(task, new List<TranslationRowImpl> { rows[0], ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.xml");
                    var back = System.Xml.Linq.XDocument.Load(outPath);
                    Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, back.Descendants("de").Select(e => e.Value));
                    Assert.Equal("Hello world", back.Descendants("en").First().Value);
                }
            });
        }

        // A structural element inside a unit keeps an attribute value holding an escaped ampersand, less-than sign and
        // quote: the file imports, and the export writes the value back as it was.
        [Fact]
        public void KeepsEscapedAttributeValuesOfElementsInUnits()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.xml");
                File.WriteAllText(src, "<doc><u><en><p t=\"R&amp;D &lt;1&gt; &quot;x&quot;\">Hello</p></en><de><p t=\"R&amp;D &lt;1&gt; &quot;x&quot;\">Hallo</p></de></u></doc>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                    t => t.ImportOptions.SetImportConfigAndMetaData(Config(), new ImportMetaData(MetaDataType.Custom), true)))
                {
                    Assert.Equal(new[] { "Hello" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.xml");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Servus") }, outPath, "doc.xml");
                    var back = System.Xml.Linq.XDocument.Load(outPath);
                    Assert.Equal("Servus", back.Descendants("de").Single().Value);
                    Assert.Equal("R&D <1> \"x\"", (string)back.Descendants("de").Single().Element("p").Attribute("t"));
                }
            });
        }

        // A document type declaration with the root element after it on its line: the configuration's joining of the
        // exports puts the declaration back and leaves the lines as they were, so text over several lines keeps its breaks.
        [Fact]
        public void JoinedExportKeepsLineBreaksAfterDocumentTypeDeclaration()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.xml");
                File.WriteAllText(src, "<?xml version=\"1.0\"?>\n<!DOCTYPE doc><doc><u><en>Hello</en><de>Hallo</de></u><note>one\ntwo</note></doc>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                    t => t.ImportOptions.SetImportConfigAndMetaData(Config(), new ImportMetaData(MetaDataType.Custom), true)))
                {
                    string outPath = Path.Combine(dir, "out.xml");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Servus") }, outPath, "doc.xml");
                    string joined = Path.Combine(dir, "joined.xml");
                    ((IMultiDocConfig)task.ImportOptions.ImportConfig).UniteExports(joined,
                        new List<ExportUnitBase.Document> { new ExportUnitBase.Document(null, task.StorageFolder) { ExportPath = outPath } }, new EmptyProgressContext());
                    string text = File.ReadAllText(joined);
                    Assert.Contains("<!DOCTYPE doc>", text);
                    var back = System.Xml.Linq.XDocument.Load(System.Xml.XmlReader.Create(new StringReader(text),
                        new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore }));
                    Assert.Equal("Servus", back.Descendants("de").Single().Value);
                    Assert.Equal("one\ntwo", back.Descendants("note").Single().Value);
                }
            });
        }

        // An in-place rule that takes an attribute: on export a translated row replaces the attribute's text, and a row not
        // translated yet keeps the source text.
        [Fact]
        public void InPlaceAttributeKeepsSourceTextWhenNotTranslated()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.xml");
                File.WriteAllText(src, "<doc><item title=\"Hello\"/><item title=\"Bye\"/></doc>");
                MuLiXMLConfig cfg = Config("<importrules><importrule langcode=\"InPlaceTranslation\"><contentxpath>/doc/item/@title</contentxpath></importrule></importrules>");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                    t => t.ImportOptions.SetImportConfigAndMetaData(cfg, new ImportMetaData(MetaDataType.Custom), true)))
                {
                    Assert.Equal(new[] { "Hello", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    Assert.Equal(new[] { "", "" }, rows.Select(r => r.Target.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.xml");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo"), rows[1] }, outPath, "doc.xml");
                    var back = System.Xml.Linq.XDocument.Load(outPath);
                    Assert.Equal(new[] { "Hallo", "Bye" }, back.Descendants("item").Select(e => (string)e.Attribute("title")));
                }
            });
        }

        // Malformed XML is refused with the XML reader's own error.
        [Fact]
        public void RefusesMalformedXml()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mulix" + Guid.NewGuid())).FullName, "doc.xml");
                File.WriteAllText(src, "<doc><u><en>Hello</de></u>");
                Assert.IsType<System.Xml.XmlException>(ImportJob.Refused(src, t => t.ImportOptions.SetImportConfigAndMetaData(Config(), new ImportMetaData(MetaDataType.Custom), true)));
            });
        }
    }
}
