using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project;
using RentaZo.Translation.Storage;
using Xunit;

namespace RentaZo.Tests
{
    public class LocalProjectDocumentCycleTests
    {
        // The project's import and export functions are internal (the ribbon commands call them).
        static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == name && m.GetParameters().Length == args.Length && (args.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])))
                .Invoke(target, args);

        static Segment Text(string s)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            return sb.ToSegment();
        }

        // A local project created with a language pair (what the new project wizard writes into the project, then its
        // folder, settings and document database), a document imported into it, its segments translated and confirmed
        // in the opened translation document and saved, and the document exported to its stored path.
        [Fact]
        public void LocalProject_DocumentImportedTranslatedConfirmedAndExported() => ProgramStart.InProgramFolder(() =>
        {
            // The program's start, behind its activation check; the plug-ins its folder holds are unsigned: approved by the
            // program's development switch, as a developer sets it.
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
                run(mainWindow);
        });

        // The ribbon's New project command (RentaZoApp.NewProjectWithResult) from behind its activation check. The wizard
        // itself needs an activated edition, so its first page is filled on its own (a name it refuses first), then what its
        // Finish does (InheritGlobalSettings), what ProjectDocument.OnNewDocument does after it, and the application's steps
        // after it: the current project, its created and inherit-settings events and its save.
        static ProjectDocument newProject(RentaZoApp app, out bool nameRefused)
        {
            var project = new ProjectDocument();
            using (var page = new RentaZo.Project.Dialogs.ProjectCreateForms.NpGeneralInfoControl(project))
            {
                System.Windows.Forms.Control find(string name) => page.Controls.Find(name, true).Single();
                ((LanguageControl)find("languageControlSourceLanguage")).SelectedLanguage = new RentaZo.Languages.Language("eng");
                ((LanguageControl)find("languageControlTargetLanguage")).SelectedLanguage = new RentaZo.Languages.Language("ger");
                find("txtProjectName").Text = "Manual|1";
                nameRefused = !page.ConfigurationOK;
                find("txtProjectName").Text = "Manual";
                Assert.True(page.ConfigurationOK);
            }
            project.InheritGlobalSettings();
            project.blockSaving = false;
            project.FinalizeProjectCreation(false);
            app.CurrentProject = project;
            foreach (string step in new[] { "onProjectCreated", "onInheritGlobalSettings", "saveCurrentProject" })
                typeof(RentaZoApp).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, null);
            return project;
        }

        private static void run(RentaZo.MainWindow mainWindow)
        {
            string dir = Path.Combine(Path.GetTempPath(), "lp" + Guid.NewGuid());
            // Two XML documents under the root tag of the program's default XML filter configuration: a title the TM has nothing
            // for, the TM's sentence and one like it; the sentence again and a sentence with a tag and a number.
            string[] srcs = { Path.Combine(dir, "src", "a.xml"), Path.Combine(dir, "src", "b.xml") };
            Directory.CreateDirectory(Path.GetDirectoryName(srcs[0]));
            File.WriteAllText(srcs[0], "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<document>\n  <p>Title</p>\n  <p>Hello world.</p>\n  <p>Hello world!</p>\n</document>\n");
            File.WriteAllText(srcs[1], "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<document>\n  <p>Hello world.</p>\n  <p>Hello <b>big</b> world 2.</p>\n</document>\n");
            ProgramStart.TMsAndProjectsIn(dir);

            var project = newProject(RentaZoApp.Instance, out bool nameRefused);
            Assert.True(nameRefused);
            Assert.Equal(Path.Combine(dir, "Projects", "Manual"), project.ProjectDirectory);
            Assert.True(File.Exists(ProjectDocument.GetProjectFilePath(project.ProjectDirectory)));

            // A TM made on the wizard's TM page (its create form's commit: TMFunctions.CreateLocal, then the project's TM list, marked primary)
            // holding one pair of the document; the TM registry is the machine's (kept between runs): a name of this run.
            string tmName = "Cycle TM " + Path.GetFileName(dir);
            var tm = new RentaZo.TranslationMemory.Common.TMGlobalInfo(RentaZo.TranslationMemory.Common.TMType.Local, tmName, Path.Combine(dir, "TMs", tmName), "",
                new RentaZo.Common.LanguagePair("eng", "ger"), "", "", "", "test", "", "", false, true, false, false, false, true, false, DateTime.UtcNow, DateTime.UtcNow,
                RentaZo.TranslationMemory.Common.TMEngineType.NGTM);
            RentaZo.TranslationMemory.TMFunctions.CreateLocal(tm);
            RentaZo.TranslationMemory.ProjectTMManager.Instance.AddToProject(tm, "ger");
            RentaZo.TranslationMemory.ProjectTMManager.Instance.SetPrimary(tm, "ger");
            RentaZo.TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hello world."),
                RentaZo.CoreStructures.SegmentBuilder.CreateFromString("Hallo Welt."), null, null, null, "ger", "doc", true, RentaZo.CoreStructures.Roles.Translator);

            // Files dropped on the project: the import job (examiner, which picks the default XML configuration by the files' root
            // tag, no configuration dialog; converter, segmentation) stores one document a file and target language.
            Call(project, "ImportDocuments", (object)srcs);
            ProjectTranslationDocumentInfo[] tdis = project.TranslationInfos.OrderBy(i => i.Name).ToArray();
            Assert.Equal(new[] { "a.xml ger", "b.xml ger" }, tdis.Select(i => i.Name + " " + i.TargetLangCode));

            // Pre-translated from the TM as the pre-translation wizard starts it (the user's stored options with the dialog's
            // "any match" choice, so fuzzy hits go in too, and the project's resource choice and source number settings, the whole
            // project, no statistics) under a progress form.
            Assembly asm = typeof(ProjectDocument).Assembly;
            Type controller = asm.GetType("RentaZo.Project.PreTranslateAndStatisticsController");
            var options = (PreTranslateOptions)asm.GetType("RentaZo.Project.LocalPretranslateOptions").GetMethod("LoadUserSettings").Invoke(null, null);
            options.Acceptance = RentaZo.Common.PreTranslateAcceptance.AnyMatch;
            options.ResourceFilter = (RentaZo.Common.Project.PreTransFilter)controller.GetMethod("getAndValidatePreTransPreferences", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { project });
            controller.GetMethod("applySourceNumberSettings", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { options, project });
            var pretranslate = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextOwnerForm>)controller.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(IProjectDocument), typeof(Scope), typeof(ProjectTranslationDocumentInfo[]), typeof(PreTranslateOptions), typeof(StatisticsOptions), typeof(bool) }, null)
                .Invoke(new object[] { project, Scope.Project, null, options, null, false });
            RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(pretranslate, mainWindow);
            Assert.True(pretranslate.JobInfo.IsFinishedsuccessfully, pretranslate.JobInfo.Exception?.ToString());

            // Each document opened (window manager, document types): the TM's sentence and the fuzzy hit of the one like it put in.
            // The fuzzy hit and the tagged sentence translated (the latter without its tag and with another number), the title
            // left empty, all confirmed, and saved.
            var translations = new[] { new[] { null, null, "Hallo Welt!" }, new[] { null, "Hallo große Welt 3." } };
            for (int d = 0; d < 2; d++)
                using (var scope = new TranslationDocumentScope(tdis[d], project))
                {
                    // The translation editor's filter bar, made as its InitializeComponent makes it (the editor itself and its
                    // results pane hold WPF panes, which do not run here): its screen, with its designer resources.
                    using (var filterBar = new RentaZo.Translation.DocumentFilterSortingControl())
                        Assert.NotEmpty(filterBar.Controls);
                    var accessor = scope.Document.Accessor;
                    Assert.Equal(d == 0 ? new[] { "", "Hallo Welt.", "Hallo Welt." } : new[] { "Hallo Welt.", "" }, Enumerable.Range(0, accessor.RowCount).Select(r => accessor[r].Target.ToString()));
                    for (int r = 0; r < accessor.RowCount; r++)
                    {
                        if (translations[d][r] != null)
                            accessor.SetTarget(r, Text(translations[d][r]));
                        accessor.SetTranslationStateConfirmed(r, accessor.UserRoleForConfirmation(r), accessor.UserName, false, false);
                    }
                    project.SaveDocument(scope.Document);
                }

            // The project closed as the program closes it (its before-closing step, the save, its documents), opened again from
            // its file with its document and rows as the recent-project list and File > Open open it (RentaZoApp.openProject:
            // the project's screen, which asks the main ribbon's server selector).
            var block = project.RefreshProjectAdminInfoBlock();
            Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
            Assert.Null(RentaZoApp.Instance.CurrentProject);
            Assert.True(RentaZoApp.Instance.openProject(ProjectDocument.GetProjectFilePath(project.ProjectDirectory)));
            var reopened = RentaZoApp.Instance.CurrentProject;
            // Its project home in the shown main window, with its WinForms pages (Translations and People hold WPF grids, which do
            // not run here): Settings, Muses, Terminology, Translation and Overview each show their page (the corpora page's list
            // has no corpus manager yet, see the README).
            mainWindow.Show();
            var tabs = reopened.DocumentControl.Controls.OfType<System.Windows.Forms.TabControl>().Single();
            foreach (int i in new[] { 5, 4, 2, 1, 0 })
                tabs.SelectedIndex = i;
            Assert.Equal(5, reopened.DocumentControl.Controls.OfType<System.Windows.Forms.Panel>().Single(p => p.Dock == System.Windows.Forms.DockStyle.Fill).Controls.Count);
            tdis = reopened.TranslationInfos.OrderBy(i => i.Name).ToArray();
            using (var scope = new TranslationDocumentScope(tdis[0], reopened))
                Assert.Equal("Hallo Welt!", scope.Document.Accessor[2].Target.ToString());

            // Analysed against the TM as the statistics dialog runs it: the TM's sentence, the one near it (fuzzy), the title and
            // the tagged sentence it has nothing near enough for, and the repeated sentence.
            var statistics = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextOwnerForm>)System.Activator.CreateInstance(
                controller, reopened, Scope.Project, new StatisticsOptions { Analysis = true }, true);
            statistics.SetGuiContext(new RentaZo.Controls.Job.GuiContextOwnerForm(mainWindow));
            var analysis = ((StatisticsResult.StatInfo)RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(statistics, mainWindow, false, false)).SummaryInfo.AnalysisGroup.TMAnalysisInfo;
            Assert.Equal((1, 1, 2, 1), (analysis.TMHits100.SegmentCount, analysis.TMHits50_74.SegmentCount, analysis.TMNoHits.SegmentCount, analysis.TMRepetition.SegmentCount));

            // QA on the whole project as the QA command runs it after its scope dialog (QARunController.ExecuteJob: the user's
            // locked-rows choice, no report, a view of the rows found), with the QA add-in manager as the start sets it up once
            // its main window is shown (RentaZoApp.InitializeAfterMainFormShownAsync): the row whose translation lost its tag
            // and has another number is reported with both problems (its two inline tags missing, numbers differ).
            RentaZo.QA.QAAddinManager.Init(new QAAddinManagerContext(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage));
            var qa = new RentaZo.Project.LogicAndData.QARunJob(reopened, Scope.Project, RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.IncludeLockedRowsinQA, false, false) { CreateView = true };
            RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(qa, mainWindow, false, false);
            Assert.True(qa.FinishedSuccessfully, qa.JobInfo.Exception?.ToString());
            for (int d = 0; d < 2; d++)
                using (var scope = new TranslationDocumentScope(tdis[d], reopened))
                    Assert.Equal(d == 0 ? new[] { "", "", "" } : new[] { "", "11,11,62" }, Enumerable.Range(0, scope.Document.Accessor.RowCount).Select(r =>
                        string.Join(",", scope.Document.Accessor.GetErrors(r).Concat(scope.Document.Accessor.GetWarnings(r)).Select(c => c.Code).OrderBy(c => c))));

            // Both documents exported to their stored export paths (LocalExportController under the project's ExportDocument),
            // the user's option not to open the exported file in its program; no row has an error, so no unfinished-document
            // dialog: the export's default options copy the source into the empty title. The report window then lists both
            // documents as exported (its page as the window shows it; Mono's WebBrowser has no engine to draw it) and is closed.
            RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenDocAfterExport = false;
            var modes = typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ProjectExportControllerBase+ExportPathModes");
            string report = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.OfType<RentaZo.Project.TranslationDocImportExport.ExportReportForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                System.Windows.Forms.Application.Idle -= idle;
                using (var stream = new MemoryStream())
                {
                    HtmlFormatter.RenderHtmlPage(stream, (HtmlPageBase)form.GetType().GetField("page", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    report = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }
                form.Close();
            };
            System.Windows.Forms.Application.Idle += idle;
            Call(reopened, "ExportDocument", tdis, Enum.Parse(modes, "StoredPath"), null);
            string declaration = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n";
            Assert.Equal(new[] { declaration + "<document>\n  <p>Title</p>\n  <p>Hallo Welt.</p>\n  <p>Hallo Welt!</p>\n</document>", declaration + "<document>\n  <p>Hallo Welt.</p>\n  <p>Hallo große Welt 3.</p>\n</document>" },
                tdis.Select(i => File.ReadAllText(i.ExportPath).Replace("\r\n", "\n").Trim()));
            Assert.NotNull(report);
            Assert.Contains("<td valign='top'>a.xml</td>", report);
            Assert.Contains("<td valign='top'>b.xml</td>", report);

            // Removed as the program removes a deleted project: the user's project registry (which the backup wizard lists)
            // keeps no entry of this test.
            Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
            ProjectRegisty.Remove(block);
        }
    }
}
