using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class TTXConverterTests
    {
        static string Write(string body)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ttx" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "doc.ttx");
            File.WriteAllText(path, "<?xml version='1.0' encoding='utf-16'?><TRADOStag Version=\"2.0\"><FrontMatter><ToolSettings CreationTool=\"TRADOS TagEditor\"/>"
                + "<UserSettings DataType=\"XML\" O-Encoding=\"UTF-8\" SourceLanguage=\"EN-US\" TargetLanguage=\"DE-DE\"/></FrontMatter><Body><Raw>" + body + "</Raw></Body></TRADOStag>", Encoding.Unicode);
            return path;
        }

        // A pre-segmented TTX: each Tu is a row, its inline ut markup a tag, an existing target kept; the export writes the
        // translations into the target Tuvs, the markup kept.
        [Fact]
        public void ImportsUnitsAndExportsTranslatedTargets() => ProgramStart.InNewProgram(RoundTrip);

        static void RoundTrip()
        {
            string src = Write("<ut Type=\"start\" DisplayText=\"p\">&lt;p&gt;</ut><Tu MatchPercent=\"0\"><Tuv Lang=\"EN-US\">Hello <ut DisplayText=\"br\">&lt;br/&gt;</ut>world</Tuv></Tu>"
                + "<Tu MatchPercent=\"75\"><Tuv Lang=\"EN-US\">Bye</Tuv><Tuv Lang=\"DE-DE\">Tschüs</Tuv></Tu><ut Type=\"end\" DisplayText=\"p\">&lt;/p&gt;</ut>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(DocConverterNames.TTX2, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello world", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                Assert.Single(rows[0].Source.ITags);
                Assert.Equal("Tschüs", rows[1].Target.FinalView.PlainText);
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.ttx");
                var sb = new SegmentBuilder();
                sb.AppendString("Hallo ");
                sb.AppendInlineTag(rows[0].Source.ITags[0]);
                sb.AppendString("Welt");
                ExportJob.Run(task, new List<TranslationRowImpl> { new TranslationRowImpl(rows[0].Source, sb.ToSegment(), rows[0].Meta, new RowDecorationImpl()),
                    ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.ttx");
                string back = File.ReadAllText(outPath);
                Assert.Contains("<Tuv Lang=\"DE-DE\">Hallo <ut DisplayText=\"br\">&lt;br/&gt;</ut>Welt</Tuv>", back);
                Assert.Contains("<Tuv Lang=\"DE-DE\">Tschüss</Tuv>", back);
                Assert.Contains("<ut Type=\"end\" DisplayText=\"p\">&lt;/p&gt;</ut>", back);
            }
        }

        // With "import unsegmented content" on, the text outside the Tu elements (between ut tags) is a row too; the export
        // writes it as a Tu of its own, with its translation, in its place.
        [Fact]
        public void ImportsUnsegmentedContent() => ProgramStart.InNewProgram(() =>
        {
            string src = Write("<ut Type=\"start\" DisplayText=\"p\">&lt;p&gt;</ut>Read me first.<ut Type=\"end\" DisplayText=\"p\">&lt;/p&gt;</ut>"
                + "<Tu MatchPercent=\"0\"><Tuv Lang=\"EN-US\">Hello</Tuv></Tu>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                t => ((RentaZo.DocConverters.TTX.TTXConverterConfig)t.ImportOptions.ImportConfig).ImportUnsegmentedContent = true))
            {
                Assert.Equal(new[] { "Read me first.", "Hello" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.ttx");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Lies mich zuerst."), ImportJob.Translated(rows[1], "Hallo") }, outPath, "doc.ttx");
                string back = File.ReadAllText(outPath);
                Assert.Contains("&lt;p&gt;</ut><Tu MatchPercent=\"0\"><Tuv Lang=\"EN-US\">Read me first.</Tuv><Tuv Lang=\"DE-DE\">Lies mich zuerst.</Tuv></Tu><ut Type=\"end\"", back);
                Assert.Contains("<Tuv Lang=\"DE-DE\">Hallo</Tuv>", back);
            }
        });

        // A .ttx that is no TagEditor file: the import stops with the filter's own error.
        [Fact]
        public void RefusesFileWithoutTradosTag() => ProgramStart.InNewProgram(NotTtx);

        static void NotTtx()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ttx" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "doc.ttx");
            File.WriteAllText(src, "<?xml version=\"1.0\"?><doc>Hello</doc>");
            Assert.Equal("The file is not a TTX document: it has no TRADOStag element.", ImportJob.Refused(src).Message);
        }
    }
}
