using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class JavaPropertiesConverterTests
    {
        // The Java properties filter picked by the factory for a .properties file: each value is a row (the {0} placeholder an
        // inline tag); the export writes the targets after the keys, the placeholder where the translator put it, non-ASCII
        // characters escaped as Java reads them.
        [Fact]
        public void ImportsValuesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.properties", "# greetings\ngreeting=Hello {0} world\nfarewell = Goodbye\n"), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello  world", "Goodbye" }, H3Filters.Sources(rows));
                var sb = new SegmentBuilder();
                sb.AppendString("Hallo ");
                sb.AppendInlineTag(Assert.Single(rows[0].Source.ITags));
                sb.AppendString(" Welt");
                string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out.properties");
                ExportJob.Run(task, new List<TranslationRowImpl> { new TranslationRowImpl(rows[0].Source, sb.ToSegment(), rows[0].Meta, new RowDecorationImpl()),
                    ImportJob.Translated(rows[1], "Tschüss") }, outPath, "doc.properties");
                string back = File.ReadAllText(outPath);
                Assert.Contains("greeting=Hallo {0} Welt\n", back);
                Assert.Contains("farewell = Tsch", back);
            }
        });

        // The user's settings on the configuration dialog: no input encoding (taken from the file), a UTF-16 big-endian file
        // without a BOM (written back big-endian), and a property list of one star (every property).
        [Fact]
        public void ImportsAndExportsWithEncodingAndPropertySettings() => ProgramStart.InNewProgram(() =>
        {
            using (ImportJob.Run(H3Filters.Write("doc.properties", "greeting=Hello\n"), out List<TranslationRowImpl> rows,
                t => ((RentaZo.DocConverters.JavaProperties.JavaPropertiesFilterConfiguration)t.ImportOptions.ImportConfig).InputEncoding = null))
                Assert.Equal(new[] { "Hello" }, H3Filters.Sources(rows));

            string path = H3Filters.Write("doc.properties", "");
            File.WriteAllBytes(path, System.Text.Encoding.BigEndianUnicode.GetBytes("greeting=Hello\n"));
            using (ImportTask task = ImportJob.Run(path, out List<TranslationRowImpl> rows,
                t => ((RentaZo.DocConverters.JavaProperties.JavaPropertiesFilterConfiguration)t.ImportOptions.ImportConfig).InputEncoding = System.Text.Encoding.BigEndianUnicode))
            {
                Assert.Equal(new[] { "Hello" }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(path), "out.properties");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo") }, outPath, "doc.properties");
                Assert.StartsWith("greeting=Hallo", System.Text.Encoding.BigEndianUnicode.GetString(File.ReadAllBytes(outPath)));
            }

            using (ImportJob.Run(H3Filters.Write("doc.properties", "greeting=Hello\nfarewell=Goodbye\n"), out List<TranslationRowImpl> rows, t =>
            {
                var config = (RentaZo.DocConverters.JavaProperties.JavaPropertiesFilterConfiguration)t.ImportOptions.ImportConfig;
                config.ExcludePropNamesInList = false;
                config.PropertyNameList.Add("*");
            }))
                Assert.Equal(new[] { "Hello", "Goodbye" }, H3Filters.Sources(rows));
        });

        // A line over 32000 characters is the filter's own error.
        [Fact]
        public void RefusesExtremelyLongLine() => ProgramStart.InNewProgram(() =>
            Assert.Contains("extremely long line", ImportJob.Refused(H3Filters.Write("doc.properties", "key=" + new string('x', 32001) + "\n")).Message));
    }
}
