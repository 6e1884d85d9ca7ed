using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using Xunit;

namespace RentaZo.Tests
{
    public class CorpusListTests
    {
        // The resource console as its command makes it, on the program's start: its LiveDocs page lists a local corpus made as
        // the page's New makes it (CorpusFunctions.CreateAndRegisterCorpus after the new-corpus dialog); the console then closes.
        [Fact]
        public void ConsoleLiveDocsPage_ListsTheLocalCorpus() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                CorpusInfo corpus = NewCorpus("Console");
                Type type = typeof(RentaZo.Project.ResourceCenterForm);
                using (var form = (Form)System.Activator.CreateInstance(type, true))
                {
                    type.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                        new object[] { form, RentaZo.Controls.ServerSelector.ReservedLoginRegistry.Instance, "Corpus" });
                    form.Show();
                    var page = form.Controls.Find("pnlPage", true).Single().Controls.OfType<ResourceCenterPageBase>().Single(p => p.Visible);
                    Assert.Contains(corpus.Name, Names(page));
                    form.Close();
                }
            }
        });

        // The files of a folder (one in a subfolder) imported into a corpus as the corpus list's folder import runs the job (in
        // the corpus's first language); the corpus then holds a document of each, by its file name.
        [Fact]
        public void ImportJob_PutsTheFilesIntoTheCorpus() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                CorpusInfo corpus = NewCorpus("Import");
                string dir = Path.Combine(Path.GetTempPath(), "docs" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(dir, "sub"));
                File.WriteAllText(Path.Combine(dir, "first.txt"), "The house is red.\nThe car is old.\n");
                File.WriteAllText(Path.Combine(dir, "sub", "second.txt"), "The boat is new.\n");
                try
                {
                    mainWindow.Show();
                    var job = RentaZo.ReferenceDocuments.GUI.Import.LiveDocsImportController.ImportIntoCorpus(mainWindow, corpus, false,
                        Directory.GetFiles(dir, "*", SearchOption.AllDirectories), dir);
                    Assert.NotNull(job);
                    Assert.True(job.ImportResults.All(r => r.Successful), string.Join("; ", job.ImportResults.Select(r => r.Error?.ToString())));
                    List<RefDocInfo> documents = CorpusFunctions.GetCorpus(corpus).ListDocuments();
                    Assert.Equal(new[] { "first.txt", "second.txt" }, documents.Select(d => d.Name).OrderBy(n => n));
                    Assert.All(documents, d => Assert.Equal("eng", d.SourceLangCode));
                }
                finally
                {
                    Directory.Delete(dir, true);
                }
            }
        });

        // With no project open, a corpus made as the corpus list's New makes it (no languages) takes a bilingual XLIFF file
        // (English to German, as the file names them) as bilingual; a plain-text file picked with it, whose language nothing
        // names yet, is named among the job's failed documents, and picked alone afterwards takes the corpus's source language.
        [Fact]
        public void ImportJob_WithNoProjectOpen_TakesTheLanguagesTheFilesName() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                CorpusInfo corpus = NewCorpus("NoProject", new List<string>());
                string dir = Documents("en", "de", "The house is red.", "Das Haus ist rot.", "The garden is green.");
                // A box the import shows, and its progress form left open on an error or warnings (the import waits on its own thread),
                // are noted with their texts and closed on a second look, the progress form once the job's executer waits for it (the
                // executer gives the main window back then), so that the test ends.
                var boxes = new List<string>();
                var seen = new HashSet<Form>();
                var watch = new System.Threading.Timer(_ =>
                {
                    foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.IsHandleCreated).ToList())
                        box.BeginInvoke(new Action(() =>
                        {
                            if (box != mainWindow && box.Visible && (!box.GetType().Name.Contains("Progress") || mainWindow.Enabled && ProgramStart.Descendants(box).Any(c => c.Visible
                                && (c.Text.Contains("could not be completed") || c.Text.Contains("there were warnings")))) && !seen.Add(box))
                            {
                                boxes.Add(string.Join(" ", new[] { box }.Concat(ProgramStart.Descendants(box)).Select(c => c.Text)));
                                box.Close();
                            }
                        }));
                }, null, 500, 500);
                try
                {
                    mainWindow.Show();
                    Assert.Null(RentaZo.Application.RentaZoApp.Instance.CurrentProject);
                    foreach (string[] files in new[] { new[] { "pairs.xlf", "notes.txt" }, new[] { "notes.txt" } })
                    {
                        var job = RentaZo.ReferenceDocuments.GUI.Import.LiveDocsImportController.ImportIntoCorpus(mainWindow,
                            CorpusFunctions.GetUptoDateCorpusInfo(corpus), false, files.Select(file => Path.Combine(dir, file)).ToArray(), dir);
                        Assert.True(job.ImportResults.Length == files.Length && job.ImportResults.Count(r => r.Successful) == 1, string.Join("; ", job.ImportResults.Select(r => r.Error?.ToString())));
                    }
                    var documents = CorpusFunctions.GetCorpus(corpus).ListDocuments().OrderBy(d => d.Name).Select(d => (d.Name, d.DocType, d.SourceLangCode, d.TargetLangCode));
                    Assert.Equal(new[] { ("notes.txt", RefDocType.Monolingual, "eng", (string)null), ("pairs.xlf", RefDocType.Bilingual, "eng", "ger") }, documents);
                    Assert.Collection(boxes, box => Assert.Matches("notes.txt.*" + RentaZoResourceManager.Instance.GetString("RefDoc.AddFolderStructure.DocumentLanguageNotSetProblem"), box.Replace("\n", " ")));
                }
                finally
                {
                    watch.Dispose();
                    Directory.Delete(dir, true);
                }
            }
        });

        /// <summary>
        /// A local corpus of a name of this run, under a folder of the test's own: English-German, or of the given languages (none:
        /// as the corpus list's New makes it).
        /// </summary>
        internal static CorpusInfo NewCorpus(string name, List<string> languages = null)
        {
            string root = Path.Combine(Path.GetTempPath(), "corpora" + Guid.NewGuid().ToString("N"));
            name += " " + Path.GetFileName(root);
            return CorpusFunctions.CreateAndRegisterCorpus(Defines.MyComputerUrl,
                new CorpusInfo { Name = name, FullPath = Path.Combine(root, name), Languages = languages ?? new List<string> { "eng", "ger" } });
        }

        /// <summary>
        /// A new folder that holds pairs.xlf, a bilingual XLIFF file of one unit in the languages it names, and notes.txt, a text.
        /// </summary>
        internal static string Documents(string sourceLanguage, string targetLanguage, string source, string target, string notes)
        {
            string dir = Path.Combine(Path.GetTempPath(), "docs" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "pairs.xlf"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">\n" +
                $"<file original=\"pairs\" source-language=\"{sourceLanguage}\" target-language=\"{targetLanguage}\" datatype=\"plaintext\"><body>\n" +
                $"<trans-unit id=\"1\"><source>{source}</source><target>{target}</target></trans-unit>\n</body></file></xliff>\n");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), notes + "\n");
            return dir;
        }

        /// <summary>The names the page's corpus list shows, once its worker has read them.</summary>
        internal static List<string> Names(Control page)
        {
            var grid = (DataGridView)page.Controls.Find("dataGridView", true).Single();
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && grid.Rows.Count == 0; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
            return grid.Rows.Cast<DataGridViewRow>().Select(r => ((DisplayedRecordBase)r.DataBoundItem).Name).ToList();
        }
    }
}
