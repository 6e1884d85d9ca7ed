using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class POFilterTests
    {
        // The PO filter picked by the factory for a .po file: each msgid is a row; the export writes the targets as msgstr.
        [Fact]
        public void ImportsEntriesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.po", "msgid \"\"\nmsgstr \"\"\n\"Content-Type: text/plain; charset=UTF-8\\n\"\n\nmsgid \"Hello world\"\nmsgstr \"\"\n\nmsgid \"Goodbye\"\nmsgstr \"\"\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Hallo Welt", "Tschüss");
                Assert.Contains("msgid \"Hello world\"\nmsgstr \"Hallo Welt\"\n", back);
                Assert.Contains("msgid \"Goodbye\"\nmsgstr \"Tschüss\"", back);
            }
        });

        // A later entry with an empty msgid but a translation is kept out of the rows, the filter's warning naming its line
        // (the header, the first empty msgid with no context, is no such entry).
        [Fact]
        public void WarnsOfEmptySourceWithTranslation() => ProgramStart.InNewProgram(() =>
        {
            var log = new ImportJob.WarningLog();
            ImportTask task = Assert.Single(ImportJob.RunAll(H3Filters.Write("doc.po", "msgid \"\"\nmsgstr \"\"\n\"Content-Type: text/plain; charset=UTF-8\\n\"\n\n"
                + "msgid \"Hello world\"\nmsgstr \"\"\n\nmsgid \"\"\nmsgstr \"Hallo\"\n"), null, log));
            using (task)
                Assert.Equal(new[] { "Hello world" }, H3Filters.Sources(ImportJob.Rows(task)));
            Assert.Equal(new[] { "POFilter.Warning.EmptySource 8" }, log.Warnings.Where(w => w.StartsWith("POFilter.Warning.EmptySource")));
        });
    }
}
