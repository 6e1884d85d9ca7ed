using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.DOCX;
using Xunit;

namespace RentaZo.Tests
{
    public class DOCXConverterTests
    {
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(text);
        }

        // A document of the given paragraphs, by default one: "Hello " and a bold run "world".
        internal static string MakeDocx(string dir, string paragraphs = "<w:p><w:r><w:t xml:space=\"preserve\">Hello </w:t></w:r><w:r><w:rPr><w:b/></w:rPr><w:t>world</w:t></w:r></w:p>")
        {
            string path = Path.Combine(dir, "doc.docx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Entry(zip, "word/_rels/document.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"/>");
                Entry(zip, "word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"" + W.NamespaceName + "\"><w:body>"
                    + paragraphs + "</w:body></w:document>");
            }
            return path;
        }

        static ImportTask Import(string path)
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            var options = new ImportOptions(path, "ger");
            options.SetImportConfigAndMetaData(new DOCXConverterConfiguration(), new ImportMetaData(MetaDataType.None));
            var task = new ImportTask("eng", options);
            new CharacterBasedConvertController(task, new NonSegmentingSegmentationHandler(), new EmptyProgressContext()).ImportDocument();
            return task;
        }

        static string Bold(RentaZo.CoreStructures.Segment s) => new string(s.Text.Where(c => c.IsFmtBold).Select(c => c.CharValue).ToArray());

        // The filter's own import gives the paragraph as one segment whose bold run is bold formatting (the
        // Word filter turns run formatting into character formats, not tags); the export writes the target's
        // text and bold run back into the package's document part.
        [Fact]
        public void ImportsAndExportsParagraphWithBoldRun()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            using (var task = Import(MakeDocx(dir)))
            {
                Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                var row = task.Content.Rows.Single().TranslationRow;
                Assert.Equal("Hello world", row.Source.ToString());
                Assert.Empty(row.Source.ITags);
                Assert.Equal("world", Bold(row.Source));

                // The translated segment as the export gets it: "Welt" in a bold char format, then the segment
                // part that the import numbered "L1".
                var target = new ExSegment();
                target.resetText("Hallo Welt");
                target.CharFormats = new[] { new ExCharFormat(ExCharFormatType.Bold, 6, 4) };
                target.AddTag(new ExSegmentPart("L1") { pos = target.Text.Length });
                var conv = (ICharacterBasedConverter)DocumentConverterFactory.DocConverterFactoryInstance.GetConverterForConfiguration(task.ImportOptions.ImportConfig);
                conv.Configuration = task.ImportOptions.ImportConfig;
                conv.WorkingDirectory = task.StorageFolder;
                conv.WorkingFileName = "doc";
                string outPath = Path.Combine(dir, "out.docx");
                conv.ExportDocument(new ExSegmentCollection { target }, null, outPath, new DocumentExportInfo("doc.docx", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                    new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                        DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept)));

                using (var zip = ZipFile.OpenRead(outPath))
                {
                    var body = XDocument.Load(zip.GetEntry("word/document.xml").Open()).Descendants(W + "p").Single();
                    Assert.Equal("Hallo Welt", string.Concat(body.Descendants(W + "t").Select(t => t.Value)));
                    Assert.Equal("Welt", string.Concat(body.Elements(W + "r").Where(r => (string)r.Element(W + "rPr")?.Element(W + "b")?.Attribute(W + "val") != "0"
                        && r.Element(W + "rPr")?.Element(W + "b") != null).Select(r => r.Value)));
                    Assert.Empty(body.Descendants().Where(e => e.Name.LocalName.StartsWith("mmq-")));
                }
            }
        }

        // With line breaks as inline tags (a choice of the filter's settings page), the break in a paragraph is an inline tag of
        // its row, through the program's import path; the export writes it back where it was.
        [Fact]
        public void LineBreakAsInlineTag_ImportsAndExportsTheBreak() => ProgramStart.InNewProgram(() =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = MakeDocx(dir, "<w:p><w:r><w:t>One</w:t><w:br w:clear=\"all\"/><w:t>two</w:t></w:r></w:p><w:p><w:r><w:t>Three</w:t></w:r></w:p>");
            using (ImportTask task = ImportJob.Run(path, out var rows, t => ((DOCXConverterConfiguration)t.ImportOptions.ImportConfig).LineBreakHandling = DOCXTagImportType.InlineTag))
            {
                Assert.Equal(new[] { "Onetwo", "Three" }, H3Filters.Sources(rows));
                Assert.Equal(new[] { 1, 0 }, rows.Select(r => r.Source.ITags.Count()));
                // The sources as their translations.
                H3Filters.Export(task, rows.Select(r => new TranslationRowImpl(r.Source, r.Source, r.Meta, new RowDecorationImpl())).ToList());
                using (var zip = ZipFile.OpenRead(Path.Combine(dir, "out.docx")))
                    Assert.Equal(new[] { "One|two", "Three" }, XDocument.Load(zip.GetEntry("word/document.xml").Open()).Descendants(W + "p").Select(Paragraph));
            }
        });

        // A comment range that Word wrote between paragraphs is moved into the next paragraph, and the import goes on
        // with the rewritten main part.
        [Fact]
        public void CommentRangeBetweenParagraphs_IsMovedAndTheDocumentImports() => ProgramStart.InNewProgram(() =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = MakeDocx(dir, "<w:commentRangeStart w:id=\"0\"/><w:p><w:pPr><w:jc w:val=\"left\"/></w:pPr><w:r><w:t>Hello</w:t></w:r></w:p>"
                + "<w:commentRangeEnd w:id=\"0\"/><w:p><w:r><w:t>World</w:t></w:r></w:p>");
            using (ImportTask task = ImportJob.Run(path, out var rows))
                Assert.Equal(new[] { "Hello", "World" }, H3Filters.Sources(rows));
        });

        // The row as the translator types it: the source in capitals, each tag and formatting where it was.
        static TranslationRowImpl InCapitals(TranslationRowImpl row)
        {
            var sb = new SegmentBuilder();
            for (CharIndex i = CharIndex.Zero; i.Value < row.Source.Text.Length; i++)
                if (row.Source.Text[i].IsInlineTag)
                    sb.AppendInlineTag(row.Source.GetInlineTagAtPos(i), row.Source.Text[i].Flags);
                else
                    sb.AppendChar(char.ToUpperInvariant(row.Source.Text[i].CharValue), row.Source.Text[i].Flags);
            return new TranslationRowImpl(row.Source, sb.ToSegment(), row.Meta, new RowDecorationImpl());
        }

        static string Paragraph(XElement p) =>
            string.Concat(p.Descendants().Select(e => e.Name == W + "t" ? e.Value : e.Name == W + "br" ? "|" : ""));

        // A document a word processor wrote (heading, bold, italic, coloured run, link, list, table, line break) imports
        // with the default settings, a row a paragraph, list item and table cell; its translation exports in place.
        [Fact]
        public void WordProcessorDocument_ImportsAndExportsInPlace() => ProgramStart.InNewProgram(() =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "manual.docx");
            using (Stream data = typeof(DOCXConverterTests).Assembly.GetManifestResourceStream("RentaZo.Tests.manual.docx"))
            using (FileStream file = File.Create(path))
                data.CopyTo(file);
            using (ImportTask task = ImportJob.Run(path, out var rows))
            {
                Assert.Equal(new[] { "Pump manual", "Check the oil level every week.", "Open the red door, then close the window.",
                    "Read the online manual before use.", "Store the spare gaskets in a dry room.", "The gearbox needs synthetic oil.",
                    "Part", "Interval", "Filter", "Every month", "Water boils at 100\u00A0°Cat sea level." }, H3Filters.Sources(rows));
                Assert.Equal(new[] { 0, 0, 2, 4, 0, 0, 0, 0, 0, 0, 1 }, rows.Select(r => r.Source.ITags.Count()));
                H3Filters.Export(task, rows.Select(InCapitals).ToList());
                using (var zip = ZipFile.OpenRead(Path.Combine(dir, "out.docx")))
                {
                    var body = XDocument.Load(zip.GetEntry("word/document.xml").Open()).Root.Element(W + "body");
                    Assert.Equal(new[] { "PUMP MANUAL", "CHECK THE OIL LEVEL EVERY WEEK.", "OPEN THE RED DOOR, THEN CLOSE THE WINDOW.",
                        "READ THE ONLINE MANUAL BEFORE USE.", "STORE THE SPARE GASKETS IN A DRY ROOM.", "THE GEARBOX NEEDS SYNTHETIC OIL.",
                        "WATER BOILS AT 100\u00A0°C|AT SEA LEVEL." }, body.Elements(W + "p").Select(Paragraph));
                    Assert.Equal(new[] { "PART", "INTERVAL", "FILTER", "EVERY MONTH" }, body.Element(W + "tbl").Descendants(W + "tc").Select(c => Paragraph(c.Element(W + "p"))));
                    var runs = body.Descendants(W + "r").ToList();
                    string On(string property) => string.Concat(runs.Where(r => (string)r.Element(W + "rPr")?.Element(W + property)?.Attribute(W + "val") is string v && v != "0" && v != "none").Select(r => r.Value));
                    Assert.Equal("PUMP MANUALOIL LEVEL", On("b"));
                    Assert.Equal("RED", On("i"));
                    Assert.Equal("WINDOW", On("color"));
                    Assert.Equal("ONLINE MANUAL", body.Descendants(W + "hyperlink").Single().Value);
                    Assert.Equal(2, body.Elements(W + "p").Count(p => p.Element(W + "pPr")?.Element(W + "numPr") != null));
                }
            }
        });

        // With the default settings a break is a tag of its row, a line break (typed or not) and a page break alike; the export
        // writes each back where it was.
        [Fact]
        public void Breaks_WithTheDefaultSettings_ExportWhereTheyWere() => ProgramStart.InNewProgram(() =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = MakeDocx(dir, "<w:p><w:r><w:t>One</w:t><w:br/><w:t>two</w:t><w:br w:type=\"textWrapping\"/><w:t>three</w:t><w:br w:type=\"page\"/><w:t>four</w:t></w:r></w:p>");
            using (ImportTask task = ImportJob.Run(path, out var rows))
            {
                Assert.Equal(3, rows.Single().Source.ITags.Count());
                H3Filters.Export(task, rows.Select(InCapitals).ToList());
                using (var zip = ZipFile.OpenRead(Path.Combine(dir, "out.docx")))
                {
                    var p = XDocument.Load(zip.GetEntry("word/document.xml").Open()).Descendants(W + "p").Single();
                    Assert.Equal("ONE|TWO|THREE|FOUR", Paragraph(p));
                    Assert.Equal(new[] { "textWrapping", "textWrapping", "page" }, p.Descendants(W + "br").Select(b => (string)b.Attribute(W + "type")));
                }
            }
        });

        // A file that is not a zip package is refused with the OpenXML framework's own message.
        [Fact]
        public void RefusesFileThatIsNoPackage()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "bad.docx");
            File.WriteAllText(path, "This is not a Word document.");
            using (var task = Import(path))
            {
                Assert.Equal(ImportTask.ImportStatus.Error, task.Status);
                Assert.Contains(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"), task.ImportError.ToString());
            }
        }
    }
}
