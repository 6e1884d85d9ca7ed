using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectAnalysisTests
    {
        // The analysis (statistics against the project's TMs) of a project's documents, as the statistics dialog runs it
        // (PreTranslateAndStatisticsController behind a progress form) and the report the dialog exports (StatisticsResultHandler).
        // It runs in an application domain of its own, as a new start of the program, in the program's folder as built.
        [Fact]
        public void DocumentsAreAnalysedAgainstTheTM_AndTheReportExported()
        {
            ProgramStart.InProgramFolder(run);
        }

        private static void run()
        {
            // The program's start, behind its activation check (no key: the program stays unactivated).
            // The plug-ins the program's folder holds are unsigned: approved by the program's development switch, as a developer sets it.
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                // The TM registry is the user's (kept between runs) and a TM of the rule's name is reused: the helper names it after the run.
                var document = ProgramStart.ProjectFromTemplate(mainWindow, root, "From template", "doc.md", "# Title\n\nHello world.\n\nHello world.\n");
                Assembly asm = typeof(ProjectDocument).Assembly;
                document.FinalizeProjectCreation(true);
                Assert.Single(document.TranslationInfos);
                RentaZo.TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hello world."),
                    RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hallo Welt."), null, null, null, "ger", "doc", true, RentaZo.CoreStructures.Roles.Translator);

                var options = new StatisticsOptions { Analysis = true };
                var job = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextOwnerForm>)System.Activator.CreateInstance(
                    asm.GetType("RentaZo.Project.PreTranslateAndStatisticsController"), document, Scope.Project, options, true);
                job.SetGuiContext(new RentaZo.Controls.Job.GuiContextOwnerForm(mainWindow));
                Assert.True((bool)job.GetType().GetMethod("RunChecks").Invoke(job, null));
                var result = (StatisticsResult.StatInfo)RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(job, mainWindow, false, false);
                // "Hello world." is a 100% match of the project's TM, its second occurrence a repetition, the title no match.
                var analysis = result.SummaryInfo.AnalysisGroup.TMAnalysisInfo;
                Assert.Equal((1, 1, 1, 3), (analysis.TMHits100.SegmentCount, analysis.TMRepetition.SegmentCount, analysis.TMNoHits.SegmentCount, analysis.TMAll.SegmentCount));

                var handler = new StatisticsResultHandler(null, false, document.ProjectWeightConfig, true);
                handler.SetStatInfoAndSaveXMLAndHTML(result);
                Assert.Contains("<table", File.ReadAllText(handler.ResultHTMLFilePath));
                string csv = Path.Combine(root, "analysis.csv");
                handler.TransformAndSaveAsCSV(csv, StatisticsResultHandler.SaveFormat.CSV_RentaZo);
                // The exported report: the document's row under the 100% segments column.
                string[] rows = File.ReadAllLines(csv);
                Assert.Equal("1", rows[2].Split('\t')[Array.IndexOf(rows[0].Split('\t'), "100%")]);
                // The analysis report made from the result as the job makes it when it finishes, as HTML (AnalysisReportsHandler):
                // a table of its figures, the 100% row holding the one segment.
                RentaZo.Project.POVReports.AnalysisReports reports = null;
                PreTranslateAndStatisticsCommon.GenerateReportFromStatisticsResult(result, options, document.CreatedBy, RentaZo.Project.POVReports.ReportCreationMethod.Manual,
                    (report, linked) => reports = reports ?? report as RentaZo.Project.POVReports.AnalysisReports);
                var documentGuids = reports.ReportsByLang.Values.Cast<RentaZo.Project.POVReports.AnalysisReport>()
                    .SelectMany(r => r.ByDocument).Select(d => d.DocumentInfo.DocumentGuid).ToList();
                string reportHtml = System.Text.Encoding.UTF8.GetString(new RentaZo.Project.POVReports.AnalysisReportsHandler(reports, documentGuids,
                    RentaZo.Project.POVReports.ReportCalculationMode.Segments, document.ProjectWeightConfig).GetHTMLBytes());
                Assert.Contains("<table", reportHtml);
                Assert.Matches(@"<td>100%</td>\s*<td>1</td>", reportHtml);
                // The table the project home's Reports tab shows for that report (POVReportsCtrl hands it to HtmlReportBuilder).
                string tabHtml = new RentaZo.Project.POVReports.HtmlReportBuilder().EmitAnalysisReport(reports.Info, (RentaZo.Project.POVReports.AnalysisReportSettings)reports.Settings,
                    ((RentaZo.Project.POVReports.AnalysisReport)reports.ReportsByLang["ger"]).Summary, RentaZo.Project.POVReports.ReportCalculationMode.Segments, false, document.ProjectWeightConfig);
                Assert.Matches(@"<td>100%</td><td><span>1</span></td>", tabHtml);
                // The statistics dialog as the Statistics command opens it on the current project, the analysis ticked and Calculate
                // pressed: the run under its progress form ends without the general error box (any other window is noted and
                // closed), and the page it shows (the result's HTML it navigates to) holds the figures, the 100% row with its one segment.
                string page = null;
                var others = new List<string>();
                EventHandler idle = (s, e) =>
                {
                    foreach (var other in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                        .Where(f => f != mainWindow && f.Visible && !(f is StatisticsForm) && !(f is RentaZo.Common.ProgressForm)).ToList())
                    {
                        others.Add(other.GetType().Name + ": " + other.Text);
                        other.Close();
                    }
                    var form = System.Windows.Forms.Application.OpenForms.OfType<StatisticsForm>().FirstOrDefault();
                    if (form == null || !form.Visible || page != null)
                        return;
                    ((System.Windows.Forms.CheckBox)form.Controls.Find("chkProjectTMsAndCorpora", true).Single()).Checked = true;
                    ((System.Windows.Forms.Button)form.Controls.Find("bAnalyze", true).Single()).PerformClick();
                    page = File.ReadAllText(((StatisticsResultHandler)typeof(StatisticsForm).GetField("resultHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).ResultHTMLFilePath);
                    form.Close();
                };
                System.Windows.Forms.Application.Idle += idle;
                RentaZo.Application.RentaZoApp.Instance.CurrentProject = document;
                try { asm.GetType("RentaZo.Project.PreTranslateAndStatisticsController").GetMethod("ExecuteStatisticsOnClient").Invoke(null, new object[] { mainWindow, document }); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Empty(others);
                Assert.Matches(@"<td>100%</td>\s*<td>1</td>", page);
                // Closed, then removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                var block = document.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZo.Application.RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }
    }
}
