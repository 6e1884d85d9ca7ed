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
        // folder, settings and document database), two documents imported into it, one's segments translated and confirmed
        // in the opened translation document and saved, and that document exported to its stored path; run from the
        // program's folder as built.
        [Fact]
        public void LocalProject_DocumentImportedTranslatedConfirmedAndExported() => ProgramStart.InNewProgram(() =>
        {
            // The program's start, behind its activation check.
            using (ProgramStart.Program())
                run();
        });

        private static void run()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lp" + Guid.NewGuid());
            string[] src = { Path.Combine(dir, "src", "a.md"), Path.Combine(dir, "src", "b.md") };
            Directory.CreateDirectory(Path.GetDirectoryName(src[0]));
            File.WriteAllText(src[0], "# Hello world.\n\nPress the button.\n");
            File.WriteAllText(src[1], "# Open the door.\n\nClose the window.\n");

            // The new project wizard's first page refuses a name that is no folder name; a good one passes. Its Next step
            // (InheritGlobalSettings), then the creation's end (OnNewDocument unblocks saving) and RentaZoApp saving it.
            var project = new ProjectDocument();
            project.Name = "Bad:Name";
            project.ProjectDirectory = Path.Combine(dir, "Bad:Name");
            project.ProjectInfo.CoreInfo.SourceLangCode = "eng";
            project.ProjectInfo.CoreInfo.TargetLangCodes = new List<string> { "ger" };
            using (var page = new RentaZo.Project.Dialogs.ProjectCreateForms.NpGeneralInfoControl(project))
                Assert.False(page.ConfigurationOK);
            project.Name = "Manual";
            project.ProjectDirectory = Path.Combine(dir, "Manual");
            using (var page = new RentaZo.Project.Dialogs.ProjectCreateForms.NpGeneralInfoControl(project))
                Assert.True(page.ConfigurationOK);
            project.InheritGlobalSettings();
            project.blockSaving = false;
            RentaZoApp.Instance.SaveProject(project);
            Assert.True(File.Exists(DocTypeManager.GetDocumentPath(project, project.ProjectDirectory)));

            // Files dropped on the project: the import job (examiner, the program's Markdown filter, segmentation) stores one
            // document a file.
            Call(project, "ImportDocuments", (object)src);
            Assert.Equal(2, project.TranslationInfos.Count);
            ProjectTranslationDocumentInfo tdi = project.TranslationInfos.Cast<ProjectTranslationDocumentInfo>().Single(t => t.Name == "a.md");

            // The document opened (window manager, document types), its rows translated and confirmed, and saved.
            using (var scope = new TranslationDocumentScope(tdi, project))
            {
                var accessor = scope.Document.Accessor;
                Assert.Equal(new[] { "Hello world.", "Press the button." }, Enumerable.Range(0, accessor.RowCount).Select(r => accessor[r].Source.ToString()));
                accessor.SetTarget(0, Text("Hallo Welt."));
                accessor.SetTarget(1, Text("Dr\u00fccken Sie die Taste."));
                for (int r = 0; r < 2; r++)
                    accessor.SetTranslationStateConfirmed(r, accessor.UserRoleForConfirmation(r), accessor.UserName, false, false);
                project.SaveDocument(scope.Document);
            }

            // Export to the stored export path (LocalExportController under the project's ExportDocument); the user's option not
            // to open the exported file in its program.
            RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenDocAfterExport = false;
            var modes = typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ProjectExportControllerBase+ExportPathModes");
            Call(project, "ExportDocument", new[] { tdi }, Enum.Parse(modes, "StoredPath"), null);
            Assert.Equal("# Hallo Welt.\n\nDr\u00fccken Sie die Taste.\n", File.ReadAllText(tdi.ExportPath).Replace("\r\n", "\n"));

            // The project closed, and removed as the program removes a deleted project: the user's project registry (which the
            // backup wizard lists) keeps no entry of this test.
            project.OnCloseDocument();
            ProjectRegisty.Remove(project.RefreshProjectAdminInfoBlock());
        }
    }
}
