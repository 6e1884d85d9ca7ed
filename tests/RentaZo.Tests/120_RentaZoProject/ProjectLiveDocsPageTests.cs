using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.GUI;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectLiveDocsPageTests
    {
        // A new project's home as the program shows it: its Reference documents tab picked, the ribbon's Use in project command
        // (the window's command, which the project's window routes to the page shown) adds the selected local corpus to the
        // project (the project's corpus list holds it, the page shows it checked as the project's), its Remove from project
        // command takes it out again; the project then closes. No other window opens.
        [Fact]
        public void ReferenceDocumentsPage_AddsAndRemovesACorpus() => ProgramStart.InProgramFolder(run);

        static void run() => NewProjectReportsTests.inProgram((mainWindow, project) =>
        {
            CorpusInfo corpus = CorpusListTests.NewCorpus("Project");
            var page = Page<ReferenceDocumentResourceControl>(mainWindow, project, "Project.Category.ReferenceDocuments");
            var grid = (DataGridView)page.Controls.Find("dataGridView", true).Single();
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                {
                    others.Add(form.GetType().Name + ": " + form.Text);
                    form.Close();
                }
            };
            // The corpus's row once the page's list shows it in the given state; it is made the current row, as a click does.
            DataGridViewRow row(ProjectState state)
            {
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    System.Windows.Forms.Application.DoEvents();
                    var found = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((DisplayedRecordBase)r.DataBoundItem).Name == corpus.Name);
                    if (found != null && ((DisplayedRecordBase)found.DataBoundItem).PartOfProject == state)
                    {
                        // Mono's grid refuses the current cell while the page's worker still fills the list: tried again.
                        try { grid.CurrentCell = found.Cells.Cast<DataGridViewCell>().First(c => c.Visible); }
                        catch (ArgumentOutOfRangeException) { continue; }
                        return found;
                    }
                }
                throw new TimeoutException("no row of " + corpus.Name + " in state " + state);
            }
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                row(ProjectState.NotMember);
                Assert.True(mainWindow.WindowCommandManager.GetCommand(ResourceCommands.ProjectUse).Execute());
                Assert.Equal(CheckState.Checked, ((DisplayedRecordBase)row(ProjectState.Member).DataBoundItem).ProjectStateImage);
                Assert.Contains(corpus.Guid, project.ProjectInfo.RDProjectInfos.GetGuids());

                Assert.True(mainWindow.WindowCommandManager.GetCommand(ResourceCommands.ProjectRemove).Execute());
                row(ProjectState.NotMember);
                Assert.DoesNotContain(corpus.Guid, project.ProjectInfo.RDProjectInfos.GetGuids());
            }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Empty(others);
        });

        /// <summary>The project home's page of the tab of the given caption, picked as a click picks it.</summary>
        internal static T Page<T>(RentaZo.MainWindow mainWindow, ProjectDocument project, string category) where T : Control
        {
            // The window at a working size: the list shows its rows (Mono's grid fails to scroll to a row when it shows none).
            mainWindow.Bounds = new System.Drawing.Rectangle(0, 0, 1300, 850);
            var home = (Control)project.DocumentControl;
            var tabs = home.Controls.OfType<TabControl>().Single();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == RentaZoResourceManager.Instance.GetString(category));
            return home.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<T>()).Single(p => p.Visible);
        }

        // A new project's home: on its Translation (its TM list), Term bases and Muses tabs, a click on the unchecked project
        // check box of a local English-German TM, termbase and Muse (made as their lists' New makes them) asks to add the resource
        // to the project: in this unactivated copy the add's edition check refuses, each time with its licence box (not the
        // remove's "could not be removed" box), and the row shows again what the project holds, unchecked.
        [Fact]
        public void ResourcePages_ProjectCheckBoxAdd_RefusedLeavesTheRowUnchecked() => ProgramStart.InProgramFolder(checkBoxes);

        static void checkBoxes() => NewProjectReportsTests.inProgram((mainWindow, project) =>
        {
            string root = Path.Combine(Path.GetTempPath(), "res" + Guid.NewGuid().ToString("N")), name = "Check " + Path.GetFileName(root);
            RentaZo.TranslationMemory.TMFunctions.CreateLocal(new RentaZo.TranslationMemory.Common.TMGlobalInfo(RentaZo.TranslationMemory.Common.TMType.Local, name,
                Path.Combine(root, "TMs", name), "", new LanguagePair("eng", "ger"), "", "", "", "me", "", "", false, false, false, false, false, false, false,
                DateTime.UtcNow, DateTime.UtcNow, RentaZo.TranslationMemory.Common.TMEngineType.NGTM));
            var tb = new RentaZo.Termbase.Common.TBGlobalInfo(ResourceType.Local, name, Path.Combine(root, "TBs", name), null, "", "", "", "me", "", "", false, false, false, false);
            tb.Languages.AddRange(new[] { "eng", "ger" });
            RentaZo.Termbase.TBFunctions.CreateLocal(tb);
            RentaZo.Muse.MuseFunctions.CreateAndRegisterMuse(Defines.MyComputerUrl, new RentaZo.Muse.Common.MuseCreateInfo(name, "", "me", "", "", "", "", new Bridarix.Utils.LangCodePair("eng", "ger")));
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                {
                    others.Add(form.Text);
                    form.Close();
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                foreach (string category in new[] { "Project.Category.Translation", "Project.Category.TermBases", "Project.Category.Muses" })
                {
                    var page = Page<HeavyResourceControl>(mainWindow, project, category);
                    var grid = (DataGridView)page.Controls.Find("dataGridView1", true).Single();
                    DataGridViewRow row(ProjectState state)
                    {
                        for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                        {
                            System.Windows.Forms.Application.DoEvents();
                            var found = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((DisplayedRecordBase)r.DataBoundItem).Name == name);
                            if (found != null && ((DisplayedRecordBase)found.DataBoundItem).PartOfProject == state)
                                return found;
                        }
                        throw new TimeoutException(category + ": no row of " + name + " in state " + state);
                    }
                    // A click on the row's project check box, as the mouse gives it to the grid.
                    var box = grid.GetCellDisplayRectangle(DisplayedRecordBase.ProjectColumnIdx, row(ProjectState.NotAdded).Index, false);
                    var at = new MouseEventArgs(MouseButtons.Left, 1, box.X + box.Width / 2, box.Y + box.Height / 2, 0);
                    foreach (string step in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                        typeof(Control).GetMethod(step, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, new object[] { at });
                    Assert.Equal(CheckState.Unchecked, ((DisplayedRecordBase)row(ProjectState.NotAdded).DataBoundItem).ProjectStateImage);
                }
            }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Equal(Enumerable.Repeat(RentaZoResourceManager.Instance.GetString("Project.DemoBadProjectOpen.Caption"), 3), others);
        });

        // In a new project (English to German), a corpus made as the corpus list's New makes it (no languages: they follow its
        // documents) takes, through the corpus import job, a bilingual XLIFF file (German to English, as the file names them)
        // and a monolingual text file (in the project's English). Put in the project by the page's Use in project command,
        // the corpus is indexed by the indexer that the program's start starts; the project's LiveDocs lookup then finds a
        // row of each, the corpus counts its entries, and the Concordance command on words selected in an editor (a TM's, as
        // the translation editor loads WPF; quotes and wildcards added, as ticked by default), on a second selection, on a part
        // of a word, and a search typed afterwards each list the row with the hit marked.
        [Fact]
        public void NewCorpus_TakesABilingualAndAMonolingualFile_FoundOnceIndexed() => ProgramStart.InProgramFolder(imported);

        static void imported() => NewProjectReportsTests.inProgram((mainWindow, project) =>
        {
            CorpusInfo corpus = CorpusListTests.NewCorpus("New", new List<string>());
            string dir = CorpusListTests.Documents("de", "en", "Das Haus ist rot und alt.", "The house is red and old.", "The garden behind the school is green.");
            var job = RentaZo.ReferenceDocuments.GUI.Import.LiveDocsImportController.ImportIntoCorpus(mainWindow, corpus, false, Directory.GetFiles(dir), dir);
            Assert.Equal(2, job.ImportResults.Count(r => r.Successful));
            var documents = CorpusFunctions.GetCorpus(corpus).ListDocuments().OrderBy(d => d.Name).Select(d => (d.Name, d.DocType, d.SourceLangCode, d.TargetLangCode));
            Assert.Equal(new[] { ("notes.txt", RefDocType.Monolingual, "eng", (string)null), ("pairs.xlf", RefDocType.Bilingual, "ger", "eng") }, documents);

            var page = Page<ReferenceDocumentResourceControl>(mainWindow, project, "Project.Category.ReferenceDocuments");
            var grid = (DataGridView)page.Controls.Find("dataGridView", true).Single();
            // The corpus's row made the current one, as a click does, once the page's list shows it (Mono's grid refuses the
            // current cell while its worker still fills the list).
            bool current = false;
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !current; System.Threading.Thread.Sleep(20))
            {
                System.Windows.Forms.Application.DoEvents();
                var found = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((DisplayedRecordBase)r.DataBoundItem).Name == corpus.Name);
                try
                {
                    if (found != null)
                        grid.CurrentCell = found.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                    current = found != null;
                }
                catch (ArgumentOutOfRangeException) { }
            }
            Assert.True(current);
            Assert.True(page.CommandBindingTable[ResourceCommands.ProjectUse].Execute());

            // The indexer as the program's start starts it once its window is shown; the program's end stops it.
            CorpusFunctions.StartIndexerThread();
            try
            {
                string hit(string text, string source, string target)
                {
                    var settings = new CorpusLookupSettings { SrcLangCode = source, TrgLangCode = target, MatchThreshold = 50, Penalties = new CorpusPenaltyBag(), PerformMonoLingLookup = true };
                    return ProjectCorpusManager.Instance.Lookup(SegmentBuilder.CreateFromString(text), null, null, null, settings).CorpusHits
                        .Select(h => h.CorpusRow.DocumentName + ": " + h.TargetSegment?.ToString()).FirstOrDefault();
                }
                for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (hit("Das Haus ist rot und neu.", "ger", "eng") == null
                    || hit("The garden behind the school is blue.", "eng", "ger") == null); System.Threading.Thread.Sleep(200)) { }
                Assert.Equal("pairs.xlf: The house is red and old.", hit("Das Haus ist rot und neu.", "ger", "eng"));
                Assert.StartsWith("notes.txt", hit("The garden behind the school is blue.", "eng", "ger"));
                Assert.True(CorpusFunctions.GetCorpusObject(corpus).GetAllIndexInfos().Sum(i => i.IndexedEntryCount) >= 2);
                // InitializeApp's step after its activation check: the dictation service, whose phrases the concordance form takes.
                typeof(RentaZo.Application.RentaZoApp).GetMethod("initializeHeyRentaZoService", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
                string tmName = "Concordance " + Path.GetFileName(dir);
                var tm = new RentaZo.TranslationMemory.Common.TMGlobalInfo(RentaZo.TranslationMemory.Common.TMType.Local, tmName,
                    Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath, tmName), "", new LanguagePair("eng", "ger"), "", "", "", "me", "",
                    "", false, false, false, false, false, false, false, DateTime.UtcNow, DateTime.UtcNow, RentaZo.TranslationMemory.Common.TMEngineType.NGTM);
                RentaZo.TranslationMemory.TMFunctions.CreateLocal(tm);
                var doc = TMEditorTests.OpenEditor(tm);
                RentaZo.Project.ConcordanceUI.ConcordanceForm form = null;
                string listed(Action search)
                {
                    search();
                    form = System.Windows.Forms.Application.OpenForms.OfType<RentaZo.Project.ConcordanceUI.ConcordanceForm>().Single();
                    Control button = form.Controls.Find("btnGetConc", true).Single();
                    for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !button.Enabled; System.Threading.Thread.Sleep(20))
                        System.Windows.Forms.Application.DoEvents();
                    var row = form.Controls.Find("grid", true).Single().Controls.OfType<RentaZo.Project.ConcordanceUI.ConcordanceRowControl>().Single(r => r.Visible);
                    return string.Format("{0}[{1}]{2}", new[] { "ebPrefix", "ebMiddle", "ebSuffix" }.Select(name => row.Controls[name].Text).ToArray()).Trim();
                }
                void command(string selected) => RentaZo.ApplicationFramework.DefaultCommandHandler.Instance.ExecuteCommand(
                    (RentaZo.ApplicationFramework.MainWindowCommandControl)doc.DocumentControl, RentaZo.ApplicationFramework.AppCommands.Concordance, selected);
                Assert.Equal("The garden [behind] the school is green.", listed(() => command("behind school")));
                Assert.Equal("The [garden] behind the school is green.", listed(() => command("garden")));
                Assert.Equal("The [garden] behind the school is green.", listed(() => command("gard")));
                Assert.Equal("The garden behind the school is [green].", listed(() =>
                {
                    form.Controls.Find("txtSource", true).Single().Text = "green";
                    ((Button)form.Controls.Find("btnGetConc", true).Single()).PerformClick();
                }));
                RentaZo.Project.ConcordanceUI.ConcordanceForm.CloseConcordance();
                RentaZo.Application.RentaZoApp.Instance.WindowManager.OnCloseDocument(doc);
            }
            finally
            {
                CorpusFunctions.StopIndexing();
            }
            Directory.Delete(dir, true);
        });
    }
}
