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

        private static void run()
        {
            // The program's start, behind its activation check (no key: the program stays unactivated); the plug-ins its
            // folder holds are unsigned: approved by the program's development switch, as a developer sets it.
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                // A project made from the default template (en->de, its working TM a name of this run) with one document, the
                // TM holding a pair of it, saved as the program saves a new project.
                ProjectTemplateData template = ProjectTemplateData.CreateDefault();
                template.ProjectTMs.WorkingTMNamingRule = "Reopened TM " + Path.GetFileName(root);
                Assembly asm = typeof(ProjectDocument).Assembly;
                object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                    "Reopened", "Client", "Project", "Subject", "Domain", "opened again", "eng", new List<string> { "ger" },
                    new ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
                string doc = Path.Combine(root, "src", "doc.md");
                Directory.CreateDirectory(Path.GetDirectoryName(doc));
                File.WriteAllText(doc, "# Title\n\nHello world.\n\nHello world.\n");
                object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), new List<string> { doc }, false, Path.GetDirectoryName(doc));
                var document = new ProjectDocument();
                Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null,
                    new object[] { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), document, createParams, docSource, null }));
                document.blockSaving = false;
                document.FinalizeProjectCreation(true);
                RentaZoApp.Instance.CurrentProject = document;
                typeof(RentaZoApp).GetMethod("saveCurrentProject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RentaZoApp.Instance, null);
                RentaZo.TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hello world."),
                    RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hallo Welt."), null, null, null, "ger", "doc", true, RentaZo.CoreStructures.Roles.Translator);

                // Closed and opened again from its file, as the recent-project list and File > Open open it.
                var block = document.RefreshProjectAdminInfoBlock();
                string projectFile = ProjectDocument.GetProjectFilePath(document.ProjectDirectory);
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                Assert.True(RentaZoApp.Instance.openProject(projectFile));
                var reopened = RentaZoApp.Instance.CurrentProject;

                // The dialogs as their commands open them on the current project: statistics (the analysis ticked, Analyze
                // pressed, its page read) and pre-translation (its defaults, OK pressed, the job under its progress form). Any
                // other window (an error box) is noted and closed.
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
                Type controller = asm.GetType("RentaZo.Project.PreTranslateAndStatisticsController");
                try
                {
                    controller.GetMethod("ExecuteStatisticsOnClient", new[] { typeof(System.Windows.Forms.Form), typeof(ProjectDocument) }).Invoke(null, new object[] { mainWindow, reopened });
                    controller.GetMethod("ExecutePreTranslationAndStatistics", new[] { typeof(System.Windows.Forms.Form), typeof(ProjectDocument) }).Invoke(null, new object[] { mainWindow, reopened });
                }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Empty(others);
                // "Hello world." is a 100% match of the project's TM.
                Assert.Matches(@"<td>100%</td>\s*<td>1</td>", page);
                Assert.True(preTranslateConfirmed);
                ProjectTranslationDocumentInfo info = reopened.TranslationInfos.Single();
                using (var scope = new TranslationDocumentScope(info, reopened))
                    Assert.Equal(new[] { "", "Hallo Welt.", "Hallo Welt." }, Enumerable.Range(0, scope.Document.Accessor.RowCount).Select(r => scope.Document.Accessor[r].Target.ToString()));

                // Removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }
    }
}
