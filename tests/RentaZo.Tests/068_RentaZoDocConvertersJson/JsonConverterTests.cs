using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class JsonConverterTests
    {
        // The factory picks the JSON filter by the extension; each string value is a row (numbers and keys are not); the
        // export writes the targets into the file, which keeps its layout and escapes.
        [Fact]
        public void ImportsStringValuesAndExportsTranslation()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "json" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.json");
                File.WriteAllText(src, "{\n  \"title\": \"Hello world\",\n  \"count\": 2,\n  \"menu\": { \"quit\": \"Quit \\\"now\\\"\" }\n}\n");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Hello world", "Quit \"now\"" }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.json");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Beenden \"jetzt\"") },
                        outPath, "doc.json");
                    Assert.Equal("{\n  \"title\": \"Hallo Welt\",\n  \"count\": 2,\n  \"menu\": { \"quit\": \"Beenden \\\"jetzt\\\"\" }\n}\n", File.ReadAllText(outPath));
                }
            });
        }

        // The settings page's keys read from a sample whose top-level array holds a number before an object: the object's
        // keys are read, a nested key stays below its parent through the saved settings, and a key added below one is
        // listed in the flat view.
        [Fact]
        public void SampleKeysKeepTheirNestingThroughSavedSettings()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "json" + Guid.NewGuid())).FullName;
            string sample = Path.Combine(dir, "sample.json");
            File.WriteAllText(sample, "[ 1, { \"menu\": { \"quit\": \"Quit\" } } ]");
            var config = new RentaZo.DocConverters.Json.JsonConverterConfig { SampleFiles = new List<string> { sample } };
            Assert.True(config.PopulateTreeViewBasedOnSampleFiles());

            var saved = new RentaZo.DocConverters.Json.JsonConverterConfig();
            saved.CopyData(config);
            var menu = Assert.Single(saved.KeyStructure.TopLevelKeys);
            Assert.Equal("menu", menu.Name);
            Assert.Equal(new[] { "quit" }, menu.Children.Select(c => c.Name));

            Assert.True(saved.KeyStructure.AddNodeAfterSelected(menu, "help"));
            Assert.Equal(new[] { "menu", "quit", "help" }, saved.KeyStructure.FlatViewListNames);
        }

        // A file that breaks off inside an object is refused with the filter's syntax error, in words.
        [Fact]
        public void RefusesBrokenJson()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "json" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "bad.json");
                File.WriteAllText(src, "{ \"title\": \"Hello\", ");
                Assert.Contains("The file is not valid JSON; the error is at: ", ImportJob.Refused(src).Message);
            });
        }

        // The filter settings page as the import's "change settings" opens it (ConverterConfigForm) on a .json file, through the
        // program's start: the JSON filter chosen, and once the saved settings are listed, its page with the input encoding box
        // listing the code pages; closed with Cancel.
        [Fact]
        public void SettingsPageListsEncodings() => ProgramStart.InProgramFolder(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                // InitializeApp's step after its activation check: the application's services (the main window's server, whose
                // saved settings the page lists).
                typeof(RentaZo.Application.RentaZoApp).GetMethod("registerApplicationServices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(RentaZo.Application.RentaZoApp.Instance, null);
                string src = H3Filters.Write("doc.json", "{ \"title\": \"Hello\" }");
                using (var form = new RentaZo.DocConverterConfiguration.ConverterConfigForm(src, null, null))
                {
                    System.Windows.Forms.ListBox encodings = null;
                    EventHandler idle = null;
                    idle = (s, e) =>
                    {
                        System.Windows.Forms.Control[] found = form.Controls.Find("lbInputEncoding", true);
                        if (found.Length == 0)
                            return;
                        System.Windows.Forms.Application.Idle -= idle;
                        encodings = (System.Windows.Forms.ListBox)found.Single();
                        ((System.Windows.Forms.Button)form.CancelButton).PerformClick();
                    };
                    System.Windows.Forms.Application.Idle += idle;
                    Assert.Equal(System.Windows.Forms.DialogResult.Cancel, form.ShowDialog(mainWindow));
                    Assert.IsType<RentaZo.DocConverters.Json.JsonConverter>(form.ConfiguredConverter);
                    Assert.Contains("UTF-8", encodings.Items.Cast<string>());
                }
            }
        });
    }
}
