using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.ProjectOperations;
using Xunit;

namespace RentaZo.Tests
{
    public class LQAStatisticsTests
    {
        // The LQA statistics of a project whose document has an LQA model, as the LQA statistics dialog runs it
        // (LQAStatisticsJobClient behind a progress form) and shows and exports it (LQAStatisticsResultHandler: the HTML page
        // and the CSV made by 214's stylesheets). It runs in an application domain of its own, as a new start of the program.
        [Fact]
        public void The_statistics_of_a_document_with_an_LQA_model_are_shown_and_exported()
        {
            ProgramStart.InProgramFolder(run);
        }

        private static void run()
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                var document = ProgramStart.ProjectFromTemplate(mainWindow, root, "LQA", "doc.md", "# Title\n\nHello world.\n");
                Assembly asm = typeof(ProjectDocument).Assembly;
                document.FinalizeProjectCreation(true);

                // The document's LQA model, stored as the project stores a model it gives its documents.
                var model = new LQAModel("Review model", Guid.NewGuid(), true, false, new[] { "Minor", "Major" }, false);
                Assert.True(model.AddModelEnrty("Accuracy", "Mistranslation", "", 0));
                object storage = typeof(ProjectDocument).GetField("StorageService", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(document);
                storage.GetType().GetMethod("SaveDocumentPropertiesAndExtraInfos").Invoke(storage, new object[] { document.TranslationInfos.Single().DocumentInfo, null, null, null, model });

                var options = new LQAStatisticsOptions { ResultsPerDocument = true, ActualScope = Scope.Project };
                var job = (LQAStatisticsJobBase<RentaZo.Controls.Job.IGuiContextOwnerForm>)System.Activator.CreateInstance(
                    asm.GetType("RentaZo.Project.LogicAndData.LQAStatisticsJobClient"), Scope.Project, document, options);
                job.SetGuiContext(new RentaZo.Controls.Job.GuiContextOwnerForm(mainWindow));
                RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(job, mainWindow, false, false);

                var handler = new LQAStatisticsResultHandler(options, root);
                handler.SetLQAStatisticsResultAndSave(job.LQACountInfos);
                // The page the dialog shows: the project's figures and the document's table, a row for the subcategory.
                string page = File.ReadAllText(handler.ResultHTMLFilePath);
                Assert.Matches(@"<td>LQA</td>", page);
                Assert.Matches(@"<th>Minor</th>\s*<th>Major</th>", page);
                Assert.Matches(@"<td>Mistranslation</td>\s*<td>0</td>\s*<td>0</td>", page);
                // The CSV export: the same figures, the cells joined by the chosen separator.
                string csv = Path.Combine(root, "lqa.csv");
                handler.SaveAsCSV(csv, "\t");
                Assert.Contains("\tMistranslation\t0\t0\t-", File.ReadAllLines(csv));

                // The dialog's rejected segments export (its preview: LQAExportRejectedSegmentClientJob behind a progress form,
                // the page made by 214's stylesheet): the document is logged and listed under its model as free of errors.
                var rejOptions = new LQAExportRejectedSegmentsOptions { ActualScope = Scope.Project, SerializeResult = false };
                var rejJob = new RentaZo.Project.LogicAndData.LQAExportRejectedSegmentClientJob(Scope.Project, document, rejOptions);
                rejJob.SetGuiContext(new RentaZo.Controls.Job.GuiContextOwnerForm(mainWindow));
                RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(rejJob, mainWindow, false, false);
                Assert.Contains(rejJob.JobInfo.ProgressLog.GetLines(), l => l.Text == "doc.md has no LQA errors.");
                var rejHandler = new LQAExportRejectedSegmentsResultHandler(rejOptions, root);
                rejHandler.SetLQAStatisticsResultAndSave((RentaZo.Project.ProjectOperations.LQARejectedSegmentExport.GlobalLQADocInfo)rejJob.Result);
                string rejPage = File.ReadAllText(rejHandler.ResultHTMLFilePath);
                Assert.Matches(@"<h2>doc.md \(LQA\)", rejPage);
                Assert.Matches(@"<td>Review model</td>", rejPage);

                var block = document.RefreshProjectAdminInfoBlock();
                RentaZo.Application.RentaZoApp.Instance.CurrentProject = document;
                Assert.True(RentaZo.Application.RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }

        // The pass/fail check that the rejected segments export runs on a document's counts after their calculation
        // (GlobalLQADocInfo.UpdatePassFailStatus) calculates the subtotals again: each error is counted once.
        [Fact]
        public void A_pass_fail_check_after_the_calculation_counts_each_error_once()
        {
            var model = new LQAModel("Review model", Guid.NewGuid(), true, true, new[] { "Minor", "Major" }, false);
            Assert.True(model.AddModelEnrty("Accuracy", "Mistranslation", "", 0, 1));
            var counts = new LQACountInfoPerDocument(Guid.NewGuid(), "ger", "doc.md", "doc.md", new List<string> { "0_0" }, model);
            counts.IncreaseCountInfo("0_0", 0);
            counts.Calculate();
            counts.CalculatePassFailCriteria(new List<string>());
            Assert.Equal(new[] { 1, 0 }, counts.StatisticsData.SubTotals[0]);
        }
    }
}
