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
        [Fact(Skip = "Runs through import, translation, confirmation, save and the export's write (050's MainWindow; the exported file is right). "
            + "The export's telemetry (ExportControllerBase.SendTelemetry) then needs an IRentazoTelemetryLogger: with the empty container it throws, "
            + "so the export report (modal) opens and its page's embedded ImportExportReport.css is missing; with AddCommonTelemetry() the test host crashes.")]
        public void LocalProject_DocumentImportedTranslatedConfirmedAndExported()
        {
            ProgramStart.Resources();
            ProgramStart.InstallDefaults();
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null)
                RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
            RentaZo.Common.MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(SqlCeStorageService).Assembly.GetName().Version));
            // The application object as the program's start makes it (mainCore), and its command handler and window manager
            // as RentaZoApp.InitializeApp sets them up before its activation check, which a test stays behind.
            // The activator as the program's start sets it (050 ActivatorStartupController); no key: the program stays unactivated.
            try
            {
                RentaZo.Common.Activation.ActivationHandler.Activator = new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.Client);
            }
            catch (InvalidOperationException)
            {
                // Set already by an earlier start in this process (the handler takes one activator).
            }
            RentaZoApp.InitGlobalSettings();
            RentaZoApp.InitResFx();
            var mainWindow = new MainWindow();
            ThreadParentFormHelper.RegisterApplicationMainForm(mainWindow);   // mainCore: the main form for dialogs and commands
            object Control(string name) => typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
            RentaZo.Common.AsyncProcessingBase.MainWindow = mainWindow;     // InitializeApp: before the command handler
            typeof(RentaZoApp).GetField("appLevelCommandHandler", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(RentaZoApp.Instance, new RentaZo.Project.RentaZoAppLevelCommandHandler(mainWindow, null));
            typeof(AppModel).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(RentaZoApp.Instance, new[] { mainWindow, Control("mainTabCtrl"), Control("ribbonControl1") });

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

            // Export to the stored export path (LocalExportController under the project's ExportDocument).
            var modes = typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ProjectExportControllerBase+ExportPathModes");
            Call(project, "ExportDocument", new[] { tdi }, Enum.Parse(modes, "StoredPath"), null);
            Assert.Equal("# Titel\n\nHallo Welt.\n", File.ReadAllText(tdi.ExportPath).Replace("\r\n", "\n"));
        }
    }
}
