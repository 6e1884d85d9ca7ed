using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.HTML;
using Xunit;

namespace RentaZo.Tests
{
    public class HTMLConverterTests
    {
        // The HTML filter picked by the factory for an .html file (its XML-based import): each paragraph is a row, inline
        // markup an inline tag; the export writes the translations in place of the paragraphs' text.
        [Fact]
        public void ImportsParagraphsAndExportsTranslations() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("page.html", "<html><head><meta charset=\"utf-8\"></head><body>\n<p>Hello <b>world</b><br></p>\n<p>Goodbye</p>\n</body></html>\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Hallo Welt", "Tschüss");
                Assert.Contains("<p>Hallo Welt<b></b><br></p>", back);
                Assert.Contains("<p>Tschüss</p>", back);
            }
        });

        // The filter's settings page, as the filter configuration dialogs get it from the control factory, opened on the
        // configuration the factory picked: its boxes show the options (four of them on by default) and opening it changes none;
        // a box the user ticks changes its own option only, and the import keeps the <br> inside its paragraph, as by default.
        [Fact]
        public void SettingsPageChangesOnlyTheOptionTicked() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("page.html", "<html><body>\n<p>Hello <br>world</p>\n<p>Goodbye</p>\n</body></html>\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, t =>
            {
                var config = (HTMLFilterConfiguration)t.ImportOptions.ImportConfig;
                string saved()
                {
                    var stream = new MemoryStream();
                    config.SaveDataContent(stream);
                    return System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }
                string before = saved();
                var page = (System.Windows.Forms.Control)new DocConverterFramework.Sdk.UI.DocumentConverterControlFactoryWrapper().GetControlForConfiguration(config);
                System.Windows.Forms.CheckBox box(string name) => (System.Windows.Forms.CheckBox)page.Controls.Find(name, true).Single();
                Assert.Equal(before, saved());
                Assert.All(new[] { "cbNbspAsEntity", "cbBrAsInline", "cbImportAccessKeys", "cbNewLinesAsSegmentBreak" }, name => Assert.True(box(name).Checked, name));
                box("cbExportEntitiesAsEntities").Checked = true;
                Assert.Equal(before.Replace("enforcehtmlentitiesinexport=\"no\"", "enforcehtmlentitiesinexport=\"yes\""), saved());
            }))
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
        });

        private static void ImportPhp(ImportTask task) => ((HTMLFilterConfiguration)task.ImportOptions.ImportConfig).ImportPhp = true;

        // With PHP import on, a PHP block's strings are text of the row (its code kept as tags), and the export joins the
        // block back into PHP code.
        [Fact]
        public void ImportsPhpStringsAndJoinsTheCodeBack() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("page.php", "<html><body>\n<p>Hello <?php echo \"world\"; ?></p>\n</body></html>\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows, ImportPhp))
            {
                Assert.Equal("Hello world", Assert.Single(H3Filters.Sources(rows)));
                // The source as its own translation: the export's tags are the import's.
                var same = rows.Select(r => new TranslationRowImpl(r.Source, r.Source, r.Meta, new RowDecorationImpl())).ToList();
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.php");
                var info = new DocumentExportInfo("page.php", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                    new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                        DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept));
                var export = new ExportTask(new ReadOnlyRowCollection(same), task.ImportOptions.ImportConfig.ConverterName,
                    outPath, task.StorageFolder, info, task.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());
                new ExportWorker(export, new EmptyProgressContext()).Export();
                Assert.True(export.Status == ExportTask.ExportStatus.Successful, export.ExportError?.ToString());
                Assert.Contains("<p>Hello <?php echo \"world\"; ?></p>", File.ReadAllText(outPath));
            }
        });

        // A PHP string left without its end quote is refused with the PHP splitter's error.
        [Fact]
        public void RefusesPhpStringWithoutEndQuote() => ProgramStart.InNewProgram(() =>
            Assert.Equal("End quote missing from text!", ImportJob.Refused(
                H3Filters.Write("page.php", "<html><body><p>Hello <?php echo \"world; ?></p></body></html>"), ImportPhp).Message));

        // A string argument of an imported PHP function (printf) that follows a nested call is text of the row: the nested
        // call's ")" does not end the imported call.
        [Fact]
        public void ImportsPhpStringAfterNestedCallInImportedFunction() => ProgramStart.InNewProgram(() =>
        {
            using (ImportJob.Run(H3Filters.Write("page.php", "<html><body>\n<p>Hello <?php $a = 1; printf(sprintf($x), \"world\"); ?></p>\n</body></html>\n"),
                out List<TranslationRowImpl> rows, ImportPhp))
                Assert.Equal("Hello world", Assert.Single(H3Filters.Sources(rows)));
        });

        // A PHP multi-line comment that closes on the block's last line, code following it there, is kept as code and the
        // import goes on to the string after it.
        [Fact]
        public void ImportsPhpWithCommentClosingOnTheLastLine() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("page.php", "<html><body>\n<p>Hello <?php /* note\n */ echo \"world\"; ?></p>\n</body></html>\n");
            var import = System.Threading.Tasks.Task.Run(() =>
            {
                using (ImportJob.Run(src, out List<TranslationRowImpl> rows, ImportPhp))
                    return H3Filters.Sources(rows);
            });
            Assert.True(import.Wait(60000), "The import did not finish.");
            Assert.Equal("Hello world", Assert.Single(import.Result));
        });
    }
}
