using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class YamlConverterTests
    {
        // The YAML filter picked by the factory for a .yml file: each scalar value is a row; the export writes the targets
        // in place of the values, keys and layout kept.
        [Fact]
        public void ImportsValuesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.yml", "greeting: Hello world\nfarewell: Goodbye\n"), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                Assert.Equal("greeting: Hallo Welt\nfarewell: Tschüss\n", H3Filters.Export(task, rows, "Hallo Welt", "Tschüss"));
            }
        });

        // A quoted entry of a flow sequence is one row, the comma in it kept; the export keeps the quotes and the list layout.
        [Fact]
        public void KeepsQuotedCommaInFlowSequence() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.yml", "items: ['a, b', c]\n"), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "a, b", "c" }, H3Filters.Sources(rows));
                Assert.Equal("items: ['x, y', z]\n", H3Filters.Export(task, rows, "x, y", "z"));
            }
        });

        // A quoted value left open is the filter's own error.
        [Fact]
        public void RefusesUnclosedQuote() => ProgramStart.InNewProgram(() =>
            Assert.Contains("A quotation area is started but not closed", ImportJob.Refused(H3Filters.Write("doc.yml", "greeting: \"Hello\n")).Message));
    }
}
