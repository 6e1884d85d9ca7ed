using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class JavaPropertiesConverterTests
    {
        // The Java properties filter picked by the factory for a .properties file: each value is a row (the {0} placeholder an
        // inline tag); the export writes the targets after the keys, non-ASCII characters escaped as Java reads them.
        [Fact]
        public void ImportsValuesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.properties", "# greetings\ngreeting=Hello world\nfarewell = Goodbye\n"), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Hallo Welt", "Tschüss");
                Assert.Contains("greeting=Hallo Welt\n", back);
                Assert.Contains("farewell = Tsch", back);
            }
        });

        // A line over 32000 characters is the filter's own error.
        [Fact]
        public void RefusesExtremelyLongLine() => ProgramStart.InNewProgram(() =>
            Assert.Contains("extremely long line", ImportJob.Refused(H3Filters.Write("doc.properties", "key=" + new string('x', 32001) + "\n")).Message));
    }
}
