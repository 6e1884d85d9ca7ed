using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Common.ResFx;
using RentaZo.Project;
using RentaZo.TEX;
using RentaZo.TEX.Data;
using RentaZo.TEX.Extraction;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class ExportToTermbaseJobTests
    {
        // A session's accepted candidate "oil pump*" exported, as the session's export command runs the job, into a local
        // termbase whose default settings for English match half prefixes: the wildcard term gets custom matching of its own,
        // the termbase's defaults for English stay as they were.
        [Fact]
        public void WildcardTermLeavesTheTermbaseDefaultsAsTheyWere() => ProgramStart.InProgramFolder(() =>
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                typeof(RentaZoApp).GetMethod("registerApplicationServices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RentaZoApp.Instance, null);
                string root = Path.Combine(Path.GetTempPath(), "texexport" + Guid.NewGuid());
                ProgramStart.TMsAndProjectsIn(root);
                var project = ProgramStart.ProjectFromTemplate(mainWindow, root, "TEX export", "a.md", "Check the oil pump.\n");
                project.FinalizeProjectCreation(true);
                RentaZoApp.Instance.CurrentProject = project;

                var info = new TBGlobalInfo(ResourceType.Local, "TEX export " + Guid.NewGuid().ToString("N"), Path.Combine(root, "TB"), null, "", "", "", "anna", "", "", false, false, false, false);
                info.Languages.AddRange(new[] { "eng", "ger" });
                TBGlobalInfo created = TBFunctions.CreateLocal(info);
                created.LanguageNewDefaultOptions.Add(new LanguageSettings("eng", TBCaseSense.Insensitive, TBPartialMatch.Half));
                TBProjectInfo tb = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", created, "ger");

                var session = new TEXDocument();
                Assert.True(session.OnNewDocument("Terms", new TEXDocumentEnvironment(project.ProjectDirectory, null, null)));
                session.ExtractionOptions = new TermExtractionOptions { ExtractionSourceLanguagePair = new RentaZo.Common.LanguagePair("eng", "ger") };
                var candidates = (List<Candidate>)typeof(TEXData).GetProperty("Candidates", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.Data);
                candidates.Add(new Candidate(0, new PrefixTreeNode(new[] { "oil", "pump*" }), session.Data) { Status = CandidateStatus.Accepted });

                var job = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>)System.Activator.CreateInstance(
                    typeof(TEXDocument).Assembly.GetType("RentaZo.TEX.ExportToTermbaseJob"), tb, "", "", "", "", session);
                RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(job, mainWindow, false, false);
                Assert.True(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception?.ToString());
                Assert.Equal(TBPartialMatch.Half, tb.GlobalInfo.LanguageNewDefaultOptions.Single(l => l.languageID == "eng").PrefixMatching);

                TBFunctions.TryToUnloadTB(created.Guid);
                var block = project.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        });
    }
}
