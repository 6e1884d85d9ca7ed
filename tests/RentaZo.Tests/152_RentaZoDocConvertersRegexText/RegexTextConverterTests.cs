using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class RegexTextConverterTests
    {
        // The regex text filter picked by the factory for a .ini file, with its default settings (no rules): each line is
        // a row; the export writes the targets line by line.
        [Fact]
        public void ImportsLinesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.ini", "Hello world\r\nGoodbye\r\n"), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                Assert.Equal("Hallo Welt\nTschüss\n", H3Filters.Export(task, rows, "Hallo Welt", "Tschüss"));
            }
        });

        // With LF as the line end, a CRLF is no line end: within a line it stays in the row (as a line break, not as text),
        // after a line end in the text kept between rows; the export writes it back as the two characters it is.
        [Fact]
        public void KeepsCrLfAsTextWhereLfEndsLines() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.ini", "Hello\r\nworld\n\r\nBye\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                t => ((RentaZo.DocConverters.RegexText.RegexTextFilterConfiguration)t.ImportOptions.ImportConfig).GeneralSettings.NewLineType = RentaZo.DocConverters.RegexText.NewLineType.LF))
            {
                Assert.Equal(new[] { "Helloworld", "Bye" }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.ini");
                ExportJob.Run(task, new List<TranslationRowImpl> { new TranslationRowImpl(rows[0].Source, rows[0].Source, rows[0].Meta, new RowDecorationImpl()),
                    ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.ini");
                Assert.Equal("Hello\r\nworld\n\r\nTschüss\n", File.ReadAllText(outPath));
            }
        });

        // A file of one line over 64 KB (a minified file, say) is imported, the filter warning that it will be slow.
        [Fact]
        public void WarnsOfOverlongParagraph() => ProgramStart.InNewProgram(() =>
        {
            var log = new ImportJob.WarningLog();
            using (ImportTask task = Assert.Single(ImportJob.RunAll(H3Filters.Write("doc.ini", new string('x', 70000) + "\r\n"), null, log)))
                Assert.Single(ImportJob.Rows(task));
            Assert.Equal(new[] { RentaZoResourceManager.Instance.GetString("RegexTextFilter.ParagraphTooLongWarning.Text") }, log.Warnings);
        });

        // A saved configuration cut short after its header, its general settings missing, is refused as invalid data
        // rather than read on past its end.
        [Fact]
        public void RefusesConfigurationWithoutGeneralSettings()
        {
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<RentaZoFilterConfiguration filtername=\"Regex Text Filter\" Version=\"V1\"/>"));
            var load = System.Threading.Tasks.Task.Run(() => Assert.Throws<InvalidDataException>(
                () => new RentaZo.DocConverters.RegexText.RegexTextFilterConfiguration().LoadDataContent(stream)));
            Assert.True(load.Wait(10000));
        }
    }
}
