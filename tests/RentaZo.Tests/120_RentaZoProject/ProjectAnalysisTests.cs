using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Bridarix.Utils;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Dependencies;
using RentaZo.Common.Telemetry.Dependencies;
using RentaZo.Project.Dependencies;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectAnalysisTests
    {
        // The analysis (statistics against the project's TMs) of a project's documents, as the statistics dialog runs it
        // (PreTranslateAndStatisticsController behind a progress form) and the report the dialog exports (StatisticsResultHandler).
        [Fact(Skip = "waits: the template's document import now runs (owner: ParentFormManager.LastActivatedForm; repetition scope mended) up to "
            + "SegmentEqualityComparerFactory.createForRepetitionDetection: 071 ChangeTrackRangeComparer.GetForEqualityMode has no case for EqualityMode.References (ArgumentOutOfRangeException)")]
        public void DocumentsAreAnalysedAgainstTheTM_AndTheReportExported()
        {
            ProgramStart.Resources();
            ProgramStart.InstallDefaults();
            // The module manager, the application object and the resource types as the program's start makes them (MainWindow's
            // mainCore). The module manager is made once a process: one this test makes is dropped again at its end.
            FieldInfo moduleManager = typeof(RentaZo.Common.Framework.Modules.ModuleManager).GetField("_lazyInstance", BindingFlags.Static | BindingFlags.NonPublic);
            bool ownModuleManager = moduleManager.GetValue(null) == null;
            if (ownModuleManager)
                RentaZo.Common.Framework.Modules.ModuleManager.Initialize(new RentaZo.Controls.UnsignedPluginApprove(), new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient());
            try
            {
                RentaZo.Application.RentaZoApp.InitGlobalSettings();
                RentaZo.Application.RentaZoApp.InitResFx();
                // The smart-quote languages: no part calls this yet (a step of the program's start that is missing).
                typeof(RentaZo.TranslationEnvironment.TranslationEnvironmentManager).Assembly.GetType("RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectController")
                    .GetMethod("InitializeSupportedLangList").Invoke(null, new object[] { new[] { "eng", "ger" } });
                // The mailbox that resource errors go to, as RentaZoApp.InitializeApp sets it.
                RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetMailBox(RentaZo.Controls.MailBox.MailBox.Instance);
                // The services of the program's AddDesktop chain (050) that the project layer reads.
                MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddRentaZoProjectDependenciesToMSDI().AddCommonTelemetry()
                    .AddTranslationServices().AddTranslationEnvironmentCommonServices().AddCommon());
                // The licence check stays in force: the activator without a key (the program unactivated).
                RentaZo.Common.Activation.ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.prgRentaZo));
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                // The TM engine and heavy-resource lifecycle as the program's start sets them up (120 RentaZoApp).
                DependencyCollector.SetDependency<RentaZo.CoreStructures.Lookup.IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter", () => RentaZo.TranslationEnvironment.Common.ChangeTrackedLookupExecuter.Instance);
                if (RentaZo.Common.ResFx.Heavy.HrLifecycleManager.Instance == null) RentaZo.Common.ResFx.Heavy.HrLifecycleManager.InitInstance(RentaZo.Common.ResFx.HeavyResourceTypes.TM);
                RentaZo.TranslationMemory.TMEngineCollection.Init(Path.Combine(root, "TMs"), Path.Combine(root, "TMs"), System.Diagnostics.TraceLevel.Off);
                UserApplicationData.Instance.ProjectsCustomPath = Path.Combine(root, "Projects");
                AppPreferences.Instance.TMPath = Path.Combine(root, "TMs");

                ProjectTemplateData template = ProjectTemplateData.CreateDefault();
                // The TM registry is the user's (kept between runs) and a TM of the rule's name is reused: a name of this run.
                string tmName = "Template working TM " + Path.GetFileName(root);
                template.ProjectTMs.WorkingTMNamingRule = tmName;
                Assembly asm = typeof(ProjectDocument).Assembly;
                object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                    "From template", "Client", "Project", "Subject", "Domain", "made from a template", "eng", new List<string> { "ger" },
                    new ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
                object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), null, false, null);

                string doc = Path.Combine(root, "src", "doc.md");
                Directory.CreateDirectory(Path.GetDirectoryName(doc));
                File.WriteAllText(doc, "# Title\n\nHello world.\n");
                object docSourceWithFile = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), new List<string> { doc }, false, Path.GetDirectoryName(doc));

                var document = new ProjectDocument();
                // 050's main window set up as mainCore and RentaZoApp.InitializeApp do (the window manager the import's repetition scope reads).
                using (var mainWindow = new RentaZo.MainWindow())
                {
                    RentaZo.Controls.ThreadParentFormHelper.RegisterApplicationMainForm(mainWindow);   // mainCore: the main form for dialogs and commands
                    object Control(string name) => typeof(RentaZo.MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                    RentaZo.Common.AsyncProcessingBase.MainWindow = mainWindow;     // InitializeApp: before the command handler
                    typeof(RentaZo.Application.RentaZoApp).GetField("appLevelCommandHandler", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(RentaZo.Application.RentaZoApp.Instance, new RentaZo.Project.RentaZoAppLevelCommandHandler(mainWindow, null));
                    typeof(RentaZo.ApplicationFramework.AppModel).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(RentaZo.Application.RentaZoApp.Instance, new[] { mainWindow, Control("mainTabCtrl"), Control("ribbonControl1") });
                    object[] args = { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), document, createParams, docSourceWithFile, null };
                    Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null, args));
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
                    Assert.NotNull(result);

                    var handler = new StatisticsResultHandler(null, false, document.ProjectWeightConfig, true);
                    handler.SetStatInfoAndSaveXMLAndHTML(result);
                    string csv = Path.Combine(root, "analysis.csv");
                    handler.TransformAndSaveAsCSV(csv, StatisticsResultHandler.SaveFormat.CSV_RentaZo);
                    Assert.Contains("100", File.ReadAllText(csv));
                }
            }
            finally
            {
                if (ownModuleManager)
                    moduleManager.SetValue(null, null);
            }
        }
    }
}
