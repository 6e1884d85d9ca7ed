using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Common.ResFx;
using RentaZo.Project;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class ReopenedProjectTests
    {
        // A project closed and opened again from its file (RentaZoApp.openProject): opening refreshes its light resources in
        // the background (the per-language ones for each target language), and the statistics and pre-translation commands
        // wait for that refresh before their dialogs. Statistics then count the TM's match and pre-translation puts it in.
        // It runs in an application domain of its own, as a new start of the program, in the program's folder as built.
        [Fact]
        public void ReopenedProject_IsAnalysedAndPreTranslated()
        {
            ProgramStart.InProgramFolder(run);
        }

        private static void run() => inReopenedProject("doc.md", "# Title\n\nHello world.\n\nHello world.\n", (mainWindow, reopened) =>
        {
            string page = withDialogs(mainWindow, () =>
            {
                command("ExecuteStatisticsOnClient", mainWindow, reopened);
                command("ExecutePreTranslationAndStatistics", mainWindow, reopened);
            });
            // "Hello world." is a 100% match of the project's TM.
            Assert.Matches(@"<td>100%</td>\s*<td>1</td>", page);
            Assert.Equal(new[] { "", "Hallo Welt.", "Hallo Welt." }, targets(reopened));
        });

        // A proofread row (an XLIFF 1.2 document's final unit) in a local project: pre-translation asks whether the user may
        // change it, as a proofreader of a local project, and puts the TM's match in the other rows; the proofread row keeps
        // its translation.
        [Fact]
        public void ReopenedProject_WithAProofreadRow_IsPreTranslated()
        {
            ProgramStart.InProgramFolder(proofread);
        }

        private static void proofread() => inReopenedProject("doc.xlf", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"doc.txt\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>\n" +
            "<trans-unit id=\"1\"><source>Hello world.</source></trans-unit>\n" +
            "<trans-unit id=\"2\"><source>Hello world.</source><target state=\"final\">Hallo, Welt!</target></trans-unit>\n" +
            "</body></file></xliff>\n", (mainWindow, reopened) =>
        {
            withDialogs(mainWindow, () => command("ExecutePreTranslationAndStatistics", mainWindow, reopened));
            Assert.Equal(new[] { "Hallo Welt.", "Hallo, Welt!" }, targets(reopened));
        });

        // A project whose file names, as its active document, a document that the project no longer holds (the document
        // gone since the project was saved): opening it again (RentaZoApp.openProject) makes it the current project and shows
        // the project itself, as it does when no document was active, with no error box.
        [Fact]
        public void ReopenedProject_WhoseActiveDocumentIsGone_Opens()
        {
            ProgramStart.InProgramFolder(activeDocumentGone);
        }

        private static void activeDocumentGone() => inReopenedProject("doc.md", "# Title\n\nHello world.\n", (mainWindow, reopened) =>
        {
            Assert.NotNull(reopened);
            Assert.Same(reopened, RentaZoApp.Instance.WindowManager.ActiveDocument);
            Assert.Empty(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f != mainWindow && f.Visible).Select(f => f.GetType().Name + ": " + f.Text));
        }, projectFile =>
        {
            // The saved state of the closed project: its active document names a document that the project does not hold.
            var file = System.Xml.Linq.XDocument.Load(projectFile);
            var active = file.Root.Element("StateInfo").Element("ActiveDocumentGuid");
            active.RemoveAttributes();
            active.Value = Guid.NewGuid().ToString();
            file.Save(projectFile);
        });

        // The program's start, behind its activation check (no key: the program stays unactivated); the plug-ins its folder
        // holds are unsigned: approved by the program's development switch, as a developer sets it. A project made from the
        // default template (en->de, its working TM a name of this run) with one document of this name and text, the TM
        // holding "Hello world." -> "Hallo Welt.", saved as the program saves a new project, closed and opened again from its
        // file, as the recent-project list and File > Open open it (its file, once closed, first handed to
        // closed, where given); the test runs on it, and it is then removed.
        private static void inReopenedProject(string name, string text, Action<RentaZo.MainWindow, ProjectDocument> test, Action<string> closed = null)
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                var document = ProgramStart.ProjectFromTemplate(mainWindow, root, "Reopened", name, text);
                document.blockSaving = false;
                document.FinalizeProjectCreation(true);
                RentaZoApp.Instance.CurrentProject = document;
                typeof(RentaZoApp).GetMethod("saveCurrentProject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RentaZoApp.Instance, null);
                RentaZo.TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hello world."),
                    RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hallo Welt."), null, null, null, "ger", "doc", true, RentaZo.CoreStructures.Roles.Translator);

                var block = document.RefreshProjectAdminInfoBlock();
                string projectFile = ProjectDocument.GetProjectFilePath(document.ProjectDirectory);
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                closed?.Invoke(projectFile);
                Assert.True(RentaZoApp.Instance.openProject(projectFile));
                test(mainWindow, RentaZoApp.Instance.CurrentProject);

                // Removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }

        // The code a project command runs on the current project (PreTranslateAndStatisticsController).
        private static void command(string method, System.Windows.Forms.Form mainWindow, ProjectDocument project) =>
            typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.PreTranslateAndStatisticsController")
                .GetMethod(method, new[] { typeof(System.Windows.Forms.Form), typeof(ProjectDocument) }).Invoke(null, new object[] { mainWindow, project });

        // Runs the commands with their dialogs answered as a user does: statistics (the analysis ticked, Analyze pressed, its
        // page read and returned) and pre-translation (its defaults, OK pressed, the job under its progress form). Any other
        // window (an error box) is noted and closed, and fails the test.
        private static string withDialogs(RentaZo.MainWindow mainWindow, Action commands)
        {
            string page = null;
            bool preTranslateConfirmed = false;
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var other in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                    .Where(f => f != mainWindow && f.Visible && !(f is StatisticsForm) && !(f is RentaZo.Project.Dialogs.PreTranslateAndStatisticsNewForm) && !(f is RentaZo.Common.ProgressForm)).ToList())
                {
                    others.Add(other.GetType().Name + ": " + other.Text);
                    other.Close();
                }
                var statistics = System.Windows.Forms.Application.OpenForms.OfType<StatisticsForm>().FirstOrDefault();
                if (statistics != null && statistics.Visible && page == null)
                {
                    ((System.Windows.Forms.CheckBox)statistics.Controls.Find("chkProjectTMsAndCorpora", true).Single()).Checked = true;
                    ((System.Windows.Forms.Button)statistics.Controls.Find("bAnalyze", true).Single()).PerformClick();
                    page = File.ReadAllText(((StatisticsResultHandler)typeof(StatisticsForm).GetField("resultHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(statistics)).ResultHTMLFilePath);
                    statistics.Close();
                }
                var preTranslate = System.Windows.Forms.Application.OpenForms.OfType<RentaZo.Project.Dialogs.PreTranslateAndStatisticsNewForm>().FirstOrDefault();
                if (preTranslate != null && preTranslate.Visible && !preTranslateConfirmed)
                {
                    preTranslateConfirmed = true;
                    ((System.Windows.Forms.Button)preTranslate.Controls.Find("btnOk", true).Single()).PerformClick();
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try { commands(); }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Empty(others);
            Assert.True(preTranslateConfirmed);
            return page;
        }

        // The targets of the project's one document, row by row.
        private static string[] targets(ProjectDocument project)
        {
            using (var scope = new TranslationDocumentScope(project.TranslationInfos.Single(), project))
                return Enumerable.Range(0, scope.Document.Accessor.RowCount).Select(r => scope.Document.Accessor[r].Target.ToString()).ToArray();
        }
    }
}
