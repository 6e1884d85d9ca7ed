using System.Collections.Generic;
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

        // A file of one line over 64 KB (a minified file, say) is imported, the filter warning that it will be slow.
        [Fact]
        public void WarnsOfOverlongParagraph() => ProgramStart.InNewProgram(() =>
        {
            var log = new ImportJob.WarningLog();
            using (ImportTask task = Assert.Single(ImportJob.RunAll(H3Filters.Write("doc.ini", new string('x', 70000) + "\r\n"), null, log)))
                Assert.Single(ImportJob.Rows(task));
            Assert.Equal(new[] { RentaZoResourceManager.Instance.GetString("RegexTextFilter.ParagraphTooLongWarning.Text") }, log.Warnings);
        });
    }
}
