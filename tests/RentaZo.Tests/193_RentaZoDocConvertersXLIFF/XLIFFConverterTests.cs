using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;
using RentaZo.TranslationEnvironment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class XLIFFConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        static string Write(string name, string xliff)
        {
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xlf" + Guid.NewGuid())).FullName, name);
            File.WriteAllText(path, xliff);
            return path;
        }

        static string Xliff(string body) => "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">" + body + "</xliff>";

        // Each trans-unit a row of its own, through the program's import path; the translated rows go back into the
        // units' targets, the source kept.
        [Fact]
        public void ImportsTransUnitsAndExportsTranslatedTargets()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Write("doc.xlf", Xliff("<file original=\"a.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>Hello world</source></trans-unit><trans-unit id=\"2\"><source>Bye</source></trans-unit></body></file>"));
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(Path.GetDirectoryName(src), "out.xlf");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.xlf");
                    var units = XDocument.Load(outPath).Descendants(X + "trans-unit").ToList();
                    Assert.Equal(new[] { "Hallo Welt", "Tschüss" }, units.Select(u => u.Element(X + "target").Value));
                    Assert.Equal("Hello world", units[0].Element(X + "source").Value);
                }
            });
        }

        // A bilingual file: the unit's target becomes its row's translation, the source stays the row's source.
        [Fact]
        public void ImportsTheTargetAsTheRowsTranslation()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Write("doc.xlf", Xliff("<file original=\"a.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>Hello world</source><target state=\"translated\">Hallo Welt</target></trans-unit></body></file>"));
                using (ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    TranslationRowImpl row = Assert.Single(rows);
                    Assert.Equal("Hello world", row.Source.FinalView.PlainText);
                    Assert.Equal("Hallo Welt", row.Target.FinalView.PlainText);
                }
            });
        }

        // A comment in a unit before its target: the target still becomes the row's translation.
        [Fact]
        public void ImportsTheTargetAfterAComment()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Write("doc.xlf", Xliff("<file original=\"a.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>Hello world</source><!-- checked --><target state=\"translated\">Hallo Welt</target></trans-unit></body></file>"));
                using (ImportJob.Run(src, out List<TranslationRowImpl> rows))
                    Assert.Equal("Hallo Welt", Assert.Single(rows).Target.FinalView.PlainText);
            });
        }

        // Each exported target carries the state that the filter's export mapping gives for its row's status: XLIFF 1.2
        // (translated and needs-review-translation imported as confirmed, final as proofread, exported as imported; a row
        // pre-translated from an exact match gets its state-qualifier), XLIFF:doc (which the XLIFF filter hands on) and
        // XLIFF 2 (also handed on; with "status at export" on).
        [Fact]
        public void ExportsEachTargetsStateFromItsRow() => ProgramStart.InNewProgram(() =>
        {
            string[] Exported(string xliff, XNamespace ns, string unit, Action<ImportTask> configure = null)
            {
                string src = Write("doc.xlf", xliff);
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, configure))
                {
                    TranslationRowImpl last = rows[rows.Count - 1];
                    if (last.Decoration.MatchRate == 100)
                        rows[rows.Count - 1] = new TranslationRowImpl(last.Source, last.Target, last.Meta,
                            new RowDecorationImpl { TranslationState = TranslationStates.PreTranslated, InsertedMatch = last.Decoration.InsertedMatch });
                    string outPath = Path.Combine(Path.GetDirectoryName(src), "out.xlf");
                    ExportJob.Run(task, rows, outPath, "doc.xlf");
                    return XDocument.Load(outPath).Descendants(ns + unit).Select(u => (string)u.Attribute("state") + " " + (string)u.Attribute("state-qualifier")).ToArray();
                }
            }
            string Unit(string state, string qualifier = "") => "<trans-unit id=\"" + state + "\"><source>Hello</source><target state=\"" + state + "\"" + qualifier + ">Hallo</target></trans-unit>";

            Assert.Equal(new[] { "translated ", "translated ", "signed-off ", "needs-translation exact-match" }, Exported(Xliff("<file original=\"a.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>"
                + Unit("translated") + Unit("needs-review-translation") + Unit("final") + Unit("new", " state-qualifier=\"exact-match\"") + "</body></file>"), X, "target"));

            Assert.Equal(new[] { "translated ", "final " }, Exported("<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:in=\"http://schema.interoperability-now.org\">"
                + "<file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\" datatype=\"plaintext\"><body>" + Unit("translated") + Unit("final") + "</body></file></xliff>", X, "target"));

            XNamespace x2 = "urn:oasis:names:tc:xliff:document:2.0";
            string Segment(string state) => "<unit id=\"" + state + "\"><segment state=\"" + state + "\"><source>Hello</source><target>Hallo</target></segment></unit>";
            Assert.Equal(new[] { "translated ", "reviewed ", "final " }, Exported("<xliff xmlns=\"urn:oasis:names:tc:xliff:document:2.0\" version=\"2.0\" srcLang=\"en\" trgLang=\"de\"><file id=\"f1\">"
                + Segment("translated") + Segment("reviewed") + Segment("final") + "</file></xliff>", x2, "segment",
                t => ((RentaZo.DocConverters.XLIFF2.XLIFF2Configuration)t.ImportOptions.ImportConfig).StatusAtExport = true));
        });

        // A file element without its original attribute is refused with the filter's own error.
        [Fact]
        public void RefusesFileWithoutOriginal()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Write("doc.xlf", Xliff("<file source-language=\"en\"><body><trans-unit id=\"1\"><source>Hi</source></trans-unit></body></file>"));
                Assert.Equal("Original attribute missing from file tag.", ImportJob.Refused(src).Message);
            });
        }

        // An empty file with the filter's configuration given up front: the filter ends the document at once, no rows.
        [Fact]
        public void EmptyFileGivesNoRows()
        {
            ProgramStart.InNewProgram(() =>
            {
                ImportJob.Start();
                var options = new ImportOptions(Write("empty.xlf", ""), "ger");
                options.SetImportConfigAndMetaData(new XLIFFConverterConfiguration(), new ImportMetaData(MetaDataType.Default));
                using (var task = new ImportTask("eng", options))
                {
                    new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(new EmptyProgressContext());
                    Assert.Empty(ImportJob.Rows(task));
                }
            });
        }

        // A file without its source language is refused with the filter's error, which names the element, the attribute
        // and the line (the string table's text, with the details the code passes).
        [Fact]
        public void AMissingRequiredAttributeIsNamed()
        {
            ProgramStart.InNewProgram(() =>
            {
                string src = Write("doc.xlf", "<xliff version=\"1.2\">\n<file original=\"a.txt\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>Hello</source></trans-unit></body></file></xliff>");
                ImportJob.Start();
                Assert.Equal("Required attribute missing: file, source-language, 2", ImportJob.Refused(src).Message);
            });
        }
    }
}
