using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class SRTConverterTests
    {
        // The SRT filter picked by the factory for a .srt file: each subtitle's text is a row; the export writes the targets
        // under the same counters and timestamps.
        [Fact]
        public void ImportsSubtitlesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.srt", "1\r\n00:00:01,000 --> 00:00:02,000\r\nHello world\r\n\r\n2\r\n00:00:03,000 --> 00:00:04,000\r\nGoodbye\r\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                Assert.StartsWith("1\n00:00:01,000 --> 00:00:02,000\nHallo Welt\n\n2\n00:00:03,000 --> 00:00:04,000\nTschüss",
                    H3Filters.Export(task, rows, "Hallo Welt", "Tschüss"));
            }
        });

        // A font tag without a color attribute becomes an inline tag like any other font tag.
        [Fact]
        public void ImportsFontTagWithoutColor() => ProgramStart.InNewProgram(() =>
        {
            using (ImportJob.Run(H3Filters.Write("doc.srt", "1\n00:00:01,000 --> 00:00:02,000\n<font>Hello</font> world\n"), out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "Hello world" }, H3Filters.Sources(rows));
        });

        // A carriage return alone inside a subtitle is the filter's own error.
        [Fact]
        public void RefusesLoneCarriageReturn() => ProgramStart.InNewProgram(() =>
            Assert.Contains("Standalone \\r found", ImportJob.Refused(H3Filters.Write("doc.srt", "1\n00:00:01,000 --> 00:00:02,000\nHello\rworld\n")).Message));
    }
}
