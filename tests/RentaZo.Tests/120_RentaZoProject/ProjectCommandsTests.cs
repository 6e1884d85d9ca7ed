using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.Dialogs;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    // The local project window's project-level commands, each run as the ribbon runs it: through the main window's command
    // manager, which hands it to the shown project's window (ProjectControl's command table). Each test runs in an application
    // domain of its own, as a new start of the program behind its activation check (no key: unactivated), in the program's
    // folder as built; its plug-ins are unsigned, approved by the program's development switch as a developer sets it.
    public class ProjectCommandsTests
    {
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

        // Statistics: the dialog opens on the project, the analysis against the project's TM ticked and Analyze pressed, and
        // its page counts "Hello world." as a 100% match.
        [Fact]
        public void Statistics_AnalyseTheProject() => ProgramStart.InProgramFolder(() => inProject((mainWindow, project) =>
        {
            string page = null;
            command(mainWindow, RentaZo.ApplicationFramework.AppCommands.Statistics, (StatisticsForm form) =>
            {
                ((CheckBox)form.Controls.Find("chkProjectTMsAndCorpora", true).Single()).Checked = true;
                ((Button)form.Controls.Find("bAnalyze", true).Single()).PerformClick();
                page = File.ReadAllText(((StatisticsResultHandler)typeof(StatisticsForm).GetField("resultHandler", Hidden).GetValue(form)).ResultHTMLFilePath);
            });
            Assert.Matches(@"<td>100%</td>\s*<td>1</td>", page);
        }));

        // Pre-translate: its dialog on the project, OK pressed with its defaults: the TM's translation goes into both rows of
        // "Hello world.", the title stays empty.
        [Fact]
        public void PreTranslate_PutsTheTMsTranslationIn() => ProgramStart.InProgramFolder(() => inProject((mainWindow, project) =>
        {
            preTranslate(mainWindow);
            Assert.Equal(new[] { "", "Hallo Welt.", "Hallo Welt." }, targets(project));
        }));

        // Run QA behind its licence check (222's QAModule asks the activator for the QA function): the program is unactivated,
        // so it says the licence does not include it, and nothing else opens (not the QA scope dialog).
        [Fact]
        public void RunQA_Unlicensed_SaysSoAndRunsNothing() => ProgramStart.InProgramFolder(() => inProject((mainWindow, project) =>
        {
            var shown = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", Hidden);
                    shown.Add(form.Text + ": " + (string)text?.GetValue(form));
                    form.Close();
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try { Assert.True(mainWindow.WindowCommandManager.GetCommand(RentaZo.ApplicationFramework.AppCommands.RunQA).Execute()); }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Equal("Activation needed: Your license does not include this feature. Please activate a license that does.", Assert.Single(shown));
        }));

        // LQA statistics: the dialog opened on the project as its command opens it (SetLocalProjectDocument), Calculate
        // pressed: its page counts the document's one major error under its model's subcategory.
        [Fact]
        public void LQAStatistics_CountTheDocumentsErrors() => ProgramStart.InProgramFolder(() => inProject((mainWindow, project) =>
        {
            var model = new LQAModel("Review model", Guid.NewGuid(), true, false, new[] { "Minor", "Major" }, false);
            Assert.True(model.AddModelEnrty("Accuracy", "Mistranslation", "", 0));
            object storage = typeof(ProjectDocument).GetField("StorageService", Hidden).GetValue(project);
            storage.GetType().GetMethod("SaveDocumentPropertiesAndExtraInfos").Invoke(storage, new object[] { project.TranslationInfos.Single().DocumentInfo, null, null, null, model });
            using (var scope = new TranslationDocumentScope(project.TranslationInfos.Single(), project))
            {
                scope.Document.Accessor.AddLQAError(1, new LQAErrorInfo(Guid.NewGuid(), 0, 0, 1, SegmentBuilder.CreateFromString("Hello world."), SegmentBuilder.CreateFromString("Hello world."), new List<LQACommentItem>(), "reviewer", false, false), CharIndex.Zero, 0);
                project.SaveDocument(scope.Document);
            }
            string page = null;
            command(mainWindow, RentaZo.ApplicationFramework.AppCommands.LQAStatistics, (LQAStatisticsForm form) =>
            {
                ((Button)form.Controls.Find("btnCalculate", true).Single()).PerformClick();
                page = File.ReadAllText(((RentaZo.Project.ProjectOperations.LQAStatisticsResultHandler)typeof(LQAStatisticsForm).GetField("statResultHandler", Hidden).GetValue(form)).ResultHTMLFilePath);
            });
            Assert.Matches(@"<td>Mistranslation</td>\s*<td>0</td>\s*<td>1</td>", page);
        }));

        // Edit distance statistics: the project pre-translated, one inserted translation then edited ("Hallo Welt." to "Hallo
        // Welt!"); the dialog opened on the project as its command opens it, Calculate pressed: the edited row is the one changed.
        [Fact]
        public void EditDistanceStatistics_MeasureTheEdits() => ProgramStart.InProgramFolder(() => inProject((mainWindow, project) =>
        {
            preTranslate(mainWindow);
            using (var scope = new TranslationDocumentScope(project.TranslationInfos.Single(), project))
            {
                scope.Document.Accessor.SetTarget(2, SegmentBuilder.CreateFromString("Hallo Welt!"));
                project.SaveDocument(scope.Document);
            }
            string page = null;
            command(mainWindow, RentaZo.ApplicationFramework.AppCommands.EditDistanceStatistics, (EditDistanceStatisticsForm form) =>
            {
                ((Button)form.Controls.Find("btnCalculate", true).Single()).PerformClick();
                page = EditDistanceStatisticsResultHandler.TransformToHtml((RentaZo.Project.POVReports.EditDistanceProjectResults)typeof(EditDistanceStatisticsForm).GetField("lastReport", Hidden).GetValue(form));
            });
            // The 100% row: the two inserted matches (four words), one of them edited, by one character.
            Assert.Matches(@"<td>100%</td>\s*<td>2</td>\s*<td>4</td>\s*<td>1</td>\s*<td>1</td>", page);
        }));

        static void preTranslate(MainWindow mainWindow)
        {
            bool confirmed = false;
            command(mainWindow, RentaZo.ApplicationFramework.AppCommands.PreTranslateAll, (PreTranslateAndStatisticsNewForm form) =>
            {
                confirmed = true;
                ((Button)form.Controls.Find("btnOk", true).Single()).PerformClick();
            });
            Assert.True(confirmed);
        }

        static string[] targets(ProjectDocument project)
        {
            using (var scope = new TranslationDocumentScope(project.TranslationInfos.Single(), project))
                return Enumerable.Range(0, scope.Document.Accessor.RowCount).Select(r => scope.Document.Accessor[r].Target.ToString()).ToArray();
        }

        // Runs the command through the main window's command manager; the dialog it opens is handed to onDialog once shown
        // (then closed), any other window (an error box) is noted and closed, and the test fails on it.
        static void command<TForm>(MainWindow mainWindow, string id, Action<TForm> onDialog) where TForm : Form
        {
            bool done = false;
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var other in System.Windows.Forms.Application.OpenForms.Cast<Form>()
                    .Where(f => f != mainWindow && f.Visible && !(f is TForm) && !(f is RentaZo.Common.ProgressForm)).ToList())
                {
                    others.Add(other.GetType().Name + ": " + other.Text);
                    other.Close();
                }
                var form = System.Windows.Forms.Application.OpenForms.OfType<TForm>().FirstOrDefault();
                if (form == null || !form.Visible || done)
                    return;
                done = true;
                // Closed even when the action throws: a dialog left open would keep the run waiting.
                try { onDialog(form); }
                finally
                {
                    if (!form.IsDisposed)
                        form.Close();
                    // Mono's modal loop sees the close only when a message comes in after it; a posted call is one.
                    mainWindow.BeginInvoke(new Action(() => { }));
                }
            };
            // Also on a timer: Mono raises Idle once before its modal loop waits, and a dialog that shows after it would wait on.
            using (var tick = new System.Windows.Forms.Timer { Interval = 1000 })
            {
                tick.Tick += idle;
                tick.Start();
                System.Windows.Forms.Application.Idle += idle;
                try { Assert.True(mainWindow.WindowCommandManager.GetCommand(id).Execute()); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
            }
            Assert.Empty(others);
            Assert.True(done);
        }

        // A project made from the default template (en->de, its working TM a name of this run) with one document (a title and
        // "Hello world." twice), the TM holding "Hello world." -> "Hallo Welt.", current and shown in the main window.
        static void inProject(Action<MainWindow, ProjectDocument> test)
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);
                var project = ProgramStart.ProjectFromTemplate(mainWindow, root, "Commands", "doc.md", "# Title\n\nHello world.\n\nHello world.\n");
                project.FinalizeProjectCreation(true);
                RentaZo.TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(SegmentBuilder.CreateFromString("Hello world."),
                    SegmentBuilder.CreateFromString("Hallo Welt."), null, null, null, "ger", "doc", true, Roles.Translator);
                RentaZoApp.Instance.CurrentProject = project;
                mainWindow.Show();
                RentaZoApp.Instance.WindowManager.OnShowDocument(project, true);

                test(mainWindow, project);

                // Closed, then removed as the program removes a deleted project: the user's project registry keeps no entry of it.
                var block = project.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }
    }
}
