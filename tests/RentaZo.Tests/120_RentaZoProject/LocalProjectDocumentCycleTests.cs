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
            using (ProgramStart.Program())
                run();
        });

        // The ribbon's New project command (RentaZoApp.NewProjectWithResult) from behind its activation check. The wizard
        // itself needs an activated edition, so its first page is filled on its own (a name it refuses first), then what its
        // Finish does (InheritGlobalSettings), what ProjectDocument.OnNewDocument does after it, and the application's save.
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
            // The application's save (the current project's recent-list entry is the taskbar's jump list, WPF: not here).
            app.SaveProject(project);
            return project;
        }

        private static void run()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lp" + Guid.NewGuid());
            string src = Path.Combine(dir, "src", "doc.md");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            File.WriteAllText(src, "# Title\n\nHello world.\n");
            ProgramStart.TMsAndProjectsIn(dir);

            var project = newProject(RentaZoApp.Instance, out bool nameRefused);
            Assert.True(nameRefused);
            Assert.Equal(Path.Combine(dir, "Projects", "Manual"), project.ProjectDirectory);
            Assert.True(File.Exists(ProjectDocument.GetProjectFilePath(project.ProjectDirectory)));

            // Files dropped on the project: the import job (examiner, converter, segmentation) stores one document a target language.
            Call(project, "ImportDocuments", (object)new[] { src });
            ProjectTranslationDocumentInfo tdi = Assert.Single(project.TranslationInfos);
            Assert.Equal("ger", tdi.TargetLangCode);

            // The document opened (window manager, document types), its rows translated and confirmed, and saved.
            using (var scope = new TranslationDocumentScope(tdi, project))
            {
                var accessor = scope.Document.Accessor;
                Assert.Equal(new[] { "Title", "Hello world." }, Enumerable.Range(0, accessor.RowCount).Select(r => accessor[r].Source.ToString()));
                accessor.SetTarget(0, Text("Titel"));
                accessor.SetTarget(1, Text("Hallo Welt."));
                for (int r = 0; r < 2; r++)
                    accessor.SetTranslationStateConfirmed(r, accessor.UserRoleForConfirmation(r), accessor.UserName, false, false);
                project.SaveDocument(scope.Document);
            }

            // Export to the stored export path (LocalExportController under the project's ExportDocument); the user's option not
            // to open the exported file in its program.
            RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenDocAfterExport = false;
            var modes = typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ProjectExportControllerBase+ExportPathModes");
            Call(project, "ExportDocument", new[] { tdi }, Enum.Parse(modes, "StoredPath"), null);
            Assert.Equal("# Titel\n\nHallo Welt.\n", File.ReadAllText(tdi.ExportPath).Replace("\r\n", "\n"));

            // The project closed through the window manager, opened again from its file with its document and rows (as a
            // package import opens it: the window manager's open shows the project's screen, WPF, not here).
            var block = project.RefreshProjectAdminInfoBlock();
            MainWindowManager.Instance.OnCloseDocument(project);
            var reopened = new ProjectDocument { ProjectDirectory = project.ProjectDirectory };
            reopened.OpenProjectForPackageImport();
            tdi = Assert.Single(reopened.TranslationInfos);
            using (var scope = new TranslationDocumentScope(tdi, reopened))
                Assert.Equal("Hallo Welt.", scope.Document.Accessor[1].Target.ToString());
            // Removed as the program removes a deleted project: the user's project registry (which the backup wizard lists)
            // keeps no entry of this test.
            MainWindowManager.Instance.OnCloseDocument(reopened);
            ProjectRegisty.Remove(block);
        }
    }
}
