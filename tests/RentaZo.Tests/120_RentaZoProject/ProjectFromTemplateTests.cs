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
    public class ProjectFromTemplateTests
    {
        // A local project made from a project template, as the new-project-from-template dialog hands it to
        // CreateProjectFromTemplateJob.CreateProject and ProjectDocument finalizes it: the template's working TM
        // is created for the target language, the template is kept in the project folder, and the XML file handed in is
        // imported by the template's *.xml rule, whose configuration the examination picks.
        // It runs in an application domain of its own, as a new start of the program (the module manager, the add-in managers
        // and the resource types are set up once a process), in the program's folder as built.
        [Fact]
        public void ProjectIsCreatedFromTemplate()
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
                // The smart-quote languages: no part calls this yet (a step of the program's start that is missing).
                typeof(RentaZo.TranslationEnvironment.TranslationEnvironmentManager).Assembly.GetType("RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectController")
                    .GetMethod("InitializeSupportedLangList").Invoke(null, new object[] { new[] { "eng", "ger" } });
                // The mailbox that resource errors go to, as RentaZoApp.InitializeApp sets it.
                RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetMailBox(RentaZo.Controls.MailBox.MailBox.Instance);
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                ProjectTemplateData template = ProjectTemplateData.CreateDefault();
                // The TM registry is the user's (kept between runs) and a TM of the rule's name is reused: a name of this run.
                string tmName = "Template working TM " + Path.GetFileName(root);
                template.ProjectTMs.WorkingTMNamingRule = tmName;
                template.ProjectLightResorces.FilterConfigurations.Add(new TemplateFilterConfigResourceInfo { PathOrFileNameRule = "*.xml",
                    FilterConfig = new TemplateLightResourceInfo { ResourceId = TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid } });
                string xml = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "src")).FullName, "doc.xml");
                File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<document>\n  <p>Hello world.</p>\n  <p>Good night.</p>\n</document>\n");
                Assembly asm = typeof(ProjectDocument).Assembly;
                object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                    "From template", "Client", "Project", "Subject", "Domain", "made from a template", "eng", new List<string> { "ger" },
                    new ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
                object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), new List<string> { xml }, false, null);

                var document = new ProjectDocument();
                // The dialog's owner: the main window the program passes (the project's parent form).
                object[] args = { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), document, createParams, docSource, null };
                Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null, args));
                document.FinalizeProjectCreation(true);

                Assert.Equal(Path.Combine(root, "Projects", "From template"), document.ProjectDirectory);
                Assert.True(File.Exists(Path.Combine(document.ProjectDirectory, ProjectTemplateManager.TemplateFileName)));
                Assert.NotNull(document.TemplateManager.ParentTemplate);
                // The template's working TM, made under the TM folder for the project's pair and put in the project for German.
                var tm = Assert.Single(document.TMProjectInfos.Cast<RentaZo.TranslationMemory.Common.TMProjectInfo>()).GlobalInfo;
                Assert.Equal((tmName, "eng", "ger"), (tm.Name, tm.LanguagePair.Source.LangCode, tm.LanguagePair.Target.LangCode));
                Assert.Equal(Path.Combine(root, "TMs", tmName), tm.Directory);
                Assert.Equal("doc.xml", Assert.Single(document.TranslationInfos).Name);
                // Removed as the program removes a deleted project: the user's project registry (which the backup wizard
                // lists) keeps no entry of this test.
                ProjectRegisty.Remove(document.RefreshProjectAdminInfoBlock());
            }
        }
    }
}
