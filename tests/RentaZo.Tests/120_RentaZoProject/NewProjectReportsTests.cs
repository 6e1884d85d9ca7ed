using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls;
using RentaZo.Project;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using Xunit;

namespace RentaZo.Tests
{
    public class NewProjectReportsTests
    {
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static object Field(object target, string name) => target.GetType().GetField(name, Hidden).GetValue(target);

        // A new project as the ribbon's New project command makes it (RentaZoApp.NewProjectWithResult): the wizard's first
        // page filled (the wizard itself needs an activated edition), what its Finish does (InheritGlobalSettings), what
        // ProjectDocument.OnNewDocument does after it, the application's steps after it, and its home shown, on its Overview
        // page (Translations and People hold WPF grids, which do not run here). A document is then dropped on it.
        internal static ProjectDocument newProject(RentaZo.MainWindow mainWindow, string root)
        {
            var app = RentaZoApp.Instance;
            var project = new ProjectDocument();
            // The wizard's own settings of the project: its creator the user.
            project.ProjectInfo.CoreInfo.CreatedBy = System.Windows.Forms.SystemInformation.UserName;
            using (var page = new RentaZo.Project.Dialogs.ProjectCreateForms.NpGeneralInfoControl(project))
            {
                System.Windows.Forms.Control find(string name) => page.Controls.Find(name, true).Single();
                ((RentaZo.Controls.LanguageControl)find("languageControlSourceLanguage")).SelectedLanguage = new RentaZo.Languages.Language("eng");
                ((RentaZo.Controls.LanguageControl)find("languageControlTargetLanguage")).SelectedLanguage = new RentaZo.Languages.Language("ger");
                find("txtProjectName").Text = "Reports";
                Assert.True(page.ConfigurationOK);
            }
            project.InheritGlobalSettings();
            project.blockSaving = false;
            project.FinalizeProjectCreation(false);
            app.CurrentProject = project;
            foreach (string step in new[] { "onProjectCreated", "onInheritGlobalSettings", "saveCurrentProject" })
                typeof(RentaZoApp).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, null);
            mainWindow.Show();
            app.WindowManager.OnShowDocument(project, true);

            string src = Path.Combine(root, "src", "a.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<document>\n  <p>Title</p>\n  <p>Hello world.</p>\n</document>\n");
            project.GetType().GetMethods(Hidden).Single(m => m.Name == "ImportDocuments" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string[]))
                .Invoke(project, new object[] { new[] { src } });
            Assert.Single(project.TranslationInfos);
            return project;
        }

        // The Reports tab of the project home's Overview page (POVReportsCtrl) and the HTML it shows.
        static HtmlControl reportsTab(ProjectDocument project)
        {
            var pages = Field(project.DocumentControl, "pages");
            var overview = pages.GetType().GetProperty("ProjectOverviewControl").GetValue(pages);
            return (HtmlControl)Field(Field(overview, "povPage"), "ctrlReports");
        }

        static string html(HtmlControl control) => (string)typeof(HtmlControl).GetMethod("InternalEmitHtml", Hidden).Invoke(control, new object[] { false });

        static List<ReportInfo> reports(ProjectDocument project) =>
            ((IEnumerable<ReportInfo>)typeof(ReportsManager).GetMethod("ListReports", Hidden).Invoke(project.ReportController, new object[] { false })).ToList();

        // Runs in the application domain of the program's start (ProgramStart.InProgramFolder).
        internal static void inProgram(Action<RentaZo.MainWindow, ProjectDocument> test)
        {
            // The program's start, behind its activation check; the plug-ins its folder holds are unsigned: approved by the
            // program's development switch, as a developer sets it.
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), "np" + Guid.NewGuid());
                ProgramStart.TMsAndProjectsIn(root);
                var project = newProject(mainWindow, root);
                var block = project.RefreshProjectAdminInfoBlock();
                test(mainWindow, project);
                // Closed, then removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }

        // A new project has its report store from the start: its Overview page shows its Reports tab, and the statistics
        // that make a report (as the automated analysis runs them) store it there, where the tab lists it.
        [Fact]
        public void NewProject_StoresTheStatisticsReport_AndItsHomeListsIt() => ProgramStart.InProgramFolder(statisticsReport);

        static void statisticsReport() => inProgram((mainWindow, project) =>
        {
            var tab = reportsTab(project);
            Assert.Contains("lnkCreateNewReportAnalysis", html(tab));

            var statistics = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextOwnerForm>)System.Activator.CreateInstance(
                typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.PreTranslateAndStatisticsController"), project, Scope.Project, new StatisticsOptions { Analysis = true }, true);
            statistics.SetGuiContext(new RentaZo.Controls.Job.GuiContextOwnerForm(mainWindow));
            RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(statistics, mainWindow, false, false);
            Assert.True(statistics.JobInfo.IsFinishedsuccessfully, statistics.JobInfo.Exception?.ToString());

            ReportInfo analysis = reports(project).Single(r => r.ReportType == ReportType.Analysis);
            Assert.Contains("lnkReportShowHide_" + analysis.ID.ToString("N"), html(tab));
        });

        // The progress report's dialog, accepted with Enter while the typed weight's box still has the focus (its Leave does
        // not run) and the spaces box toggled: the statistics preferences it saves keep both choices, and the progress report
        // it makes (with the progress by user) is stored.
        [Fact]
        public void ProgressReportDialog_SavesTheTypedWeightAndSpacesChoice() => ProgramStart.InProgramFolder(progressReport);

        static void progressReport() => inProgram((mainWindow, project) =>
        {
            var stored = RentaZo.Project.LogicAndData.StatisticsPreferences.Load();
            bool spaces = !stored.IncludeWhitespaceCharCounts;
            double weight = stored.TagCharWeight == 2 ? 3 : 2;
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f != mainWindow && f.Visible && !(f is RentaZo.Common.ProgressForm)).ToList())
                {
                    if (form is RentaZo.Project.Dialogs.Reports.CreateNewReportForm)
                    {
                        System.Windows.Forms.Control find(string name) => form.Controls.Find(name, true).Single();
                        ((System.Windows.Forms.CheckBox)find("cbIncludeSpacesInCharCounts")).Checked = spaces;
                        find("txtTagCharWeight").Focus();
                        find("txtTagCharWeight").Text = weight.ToString();
                        ((System.Windows.Forms.Button)find("btnOK")).PerformClick();
                    }
                    else
                    {
                        others.Add(form.GetType().Name + ": " + form.Text);
                        form.Close();
                    }
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try { reportsTab(project).HandleLinkClick("lnkCreateNewReportProgress", null); }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Empty(others);
            var saved = RentaZo.Project.LogicAndData.StatisticsPreferences.Load();
            Assert.Equal(weight, saved.TagCharWeight);
            Assert.Equal(spaces, saved.IncludeWhitespaceCharCounts);
            Assert.Contains(reports(project), r => r.ReportType == ReportType.Progress);
        });

        // The editing time report counts a row's tags by the report's tag weights, a fractional weight too: at half a
        // character and half a word a tag, the tags of a row with a bold and an italic word add to its source counts.
        [Fact]
        public void EditingTimeReport_CountsFractionalTagWeights() => ProgramStart.InProgramFolder(editingTimeTagWeights);

        static void editingTimeTagWeights() => inProgram((mainWindow, project) =>
        {
            string src = Path.Combine(Path.GetTempPath(), "et" + Guid.NewGuid(), "b.html");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            File.WriteAllText(src, "<html><body><p><b>Hello</b> <i>world</i>.</p></body></html>");
            project.GetType().GetMethods(Hidden).Single(m => m.Name == "ImportDocuments" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string[]))
                .Invoke(project, new object[] { new[] { src } });
            EditingTimeFileResultItem counts(double tagWeight)
            {
                var job = new CalculateReportsJob(project, new ReportJobParams { Languages = new[] { "ger" }, ReportTypes = ReportTypes.EditingTime,
                    CreationMethod = ReportCreationMethod.Manual, Settings = new ReportSettings(tagWeight, tagWeight, false, 1, true, 0, 0) });
                RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(job, mainWindow, false, false);
                Assert.True(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception?.ToString());
                return ((EditingTimeReport)job.EditTimeReport.CreateAggregated(new[] { "ger" })).Summary.All;
            }
            EditingTimeFileResultItem none = counts(0), half = counts(0.5);
            Assert.True(half.SourceCharCount > none.SourceCharCount, half.SourceCharCount + " characters");
            Assert.True(half.SourceWordCount > none.SourceWordCount, half.SourceWordCount + " words");
        });

        // The edit distance report made from the Reports tab with its dialog's defaults (character-based: typed
        // LevenshteinEditDistance) is listed there, and its Show link shows it (no "Cannot show" box); the document's
        // reports page shows it too.
        [Fact]
        public void EditDistanceReport_IsListedAndShown() => ProgramStart.InProgramFolder(editDistanceReport);

        static void editDistanceReport() => inProgram((mainWindow, project) =>
        {
            var tab = reportsTab(project);
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f != mainWindow && f.Visible && !(f is RentaZo.Common.ProgressForm)).ToList())
                {
                    if (form is RentaZo.Project.Dialogs.Reports.CreateNewEditDistanceStatisticsForm)
                        ((System.Windows.Forms.Button)form.Controls.Find("btnOK", true).Single()).PerformClick();
                    else
                    {
                        others.Add(form.GetType().Name + ": " + form.Text);
                        form.Close();
                    }
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                tab.HandleLinkClick("lnkCreateNewReportEditDistance", null);
                ReportInfo report = reports(project).Single();
                Assert.Equal(ReportType.LevenshteinEditDistance, report.ReportType);
                Assert.Contains("lnkReportShowHide_" + report.ID.ToString("N"), html(tab));
                tab.HandleLinkClick("lnkReportShowHide_" + report.ID.ToString("N"), null);
            }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Empty(others);

            // The document's reports, opened as the finance pane's history opens them (LocalCopyFinancesView.ShowHistory), list the
            // report and display it when its row is selected.
            var document = project.TranslationInfos.Single().DocumentInfo;
            using (var form = new HistoryGraphReportsForm(project, document, false) { Reports = project.ReportController.ListReportsForDocument(document.DocumentGuid) })
            {
                form.Show(mainWindow);
                System.Windows.Forms.Application.DoEvents();
                var page = form.Controls.OfType<RentaZo.Project.Dialogs.Reports.DocumentReportsControl>().Single();
                var grid = (System.Windows.Forms.DataGridView)Field(page, "dgwReports");
                Assert.Equal(1, grid.RowCount);
                grid.CurrentCell = grid.Rows[0].Cells[1];
                Assert.Equal("EditDistanceReportForDocumentPage", Field(Field(page, "htmlPanel"), "page").GetType().Name);
            }
        });
    }
}
