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
        public void LocalProject_DocumentImportedTranslatedConfirmedAndExported() => ProgramStart.InNewProgram(() =>
        {
            // The program's start, behind its activation check.
            using (ProgramStart.Program())
                run();
        });

        private static void run()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lp" + Guid.NewGuid());
            string src = Path.Combine(dir, "src", "doc.md");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            File.WriteAllText(src, "# Title\n\nHello world.\n");

            // What the new project wizard writes into the project (NpGeneralInfoControl), its Next step (InheritGlobalSettings)
            // and RentaZoApp's save; the import makes the document database (LocalImportController.DoJob).
            var project = new ProjectDocument();
            project.Name = "Manual";
            project.ProjectDirectory = Path.Combine(dir, "Manual");
            project.ProjectInfo.CoreInfo.SourceLangCode = "eng";
            project.ProjectInfo.CoreInfo.TargetLangCodes = new List<string> { "ger" };
            project.InheritGlobalSettings();
            RentaZoApp.Instance.SaveProject(project);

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

            // The project closed, and removed as the program removes a deleted project: the user's project registry (which the
            // backup wizard lists) keeps no entry of this test.
            project.OnCloseDocument();
            ProjectRegisty.Remove(project.RefreshProjectAdminInfoBlock());
        }
    }
}
