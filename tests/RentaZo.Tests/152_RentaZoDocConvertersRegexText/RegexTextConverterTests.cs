using System.Collections.Generic;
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
    }
}
