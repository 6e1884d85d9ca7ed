using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class PlainTextConverterTests
    {
        // The plain-text filter picked by the factory for a .txt file: each line with text is a row; the export writes the
        // translations in place of the lines' text, the blank line, the indentation and the line breaks as they were.
        [Fact]
        public void ImportsLinesAndExportsTranslations() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("notes.txt", "Hello world\r\n\r\n  Goodbye\r\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                H3Filters.Export(task, rows, "Hallo Welt", "Tschüss");
                Assert.Equal("Hallo Welt\r\n\r\n  Tschüss\r\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(src), "out.txt")));
            }
        });

        // A binary file given a .txt name is refused.
        [Fact]
        public void RefusesBinaryFile() => ProgramStart.InNewProgram(() =>
            Assert.Contains("holds NUL characters", ImportJob.Refused(H3Filters.Write("data.txt", "PK\0\0\u0003\u0004")).Message));
    }
}
