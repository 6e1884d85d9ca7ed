using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Project;
using RentaZo.TEX.Extraction;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class TermExtractionSessionTests
    {
        // A term extraction session on the two documents of the current project, through the program's start (behind its
        // activation check): the options as the new-session form hands them (its defaults, minimum frequency 2) with the
        // project's documents and source language, the extraction job under its progress form, and the candidates the
        // session's screen lists (its database made from the template the program ships).
        [Fact]
        public void SessionOnTwoDocumentsListsItsCandidates() => ProgramStart.InProgramFolder(() =>
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                // InitializeApp's step after its activation check, which an unactivated program reaches once the activation wizard
                // is closed: the application registers itself and its services (MQApp, through which the extraction reads the project).
                typeof(RentaZoApp).GetMethod("registerApplicationServices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RentaZoApp.Instance, null);
                string root = Path.Combine(Path.GetTempPath(), "tex" + Guid.NewGuid());
                ProgramStart.TMsAndProjectsIn(root);

                // A project made from the default template with two documents ("oil pump" three times in them).
                Assembly asm = typeof(ProjectDocument).Assembly;
                ProjectTemplateData template = ProjectTemplateData.CreateDefault();
                template.ProjectTMs.WorkingTMNamingRule = "TEX working TM " + Path.GetFileName(root);
                object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                    "Terms", "Client", "Project", "Subject", "Domain", "term extraction", "eng", new List<string> { "ger" },
                    new RentaZo.Common.ResFx.ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
                string[] docs = { Path.Combine(root, "src", "a.md"), Path.Combine(root, "src", "b.md") };
                Directory.CreateDirectory(Path.GetDirectoryName(docs[0]));
                File.WriteAllText(docs[0], "The oil pump starts.\n\nCheck the oil pump.\n");
                File.WriteAllText(docs[1], "Replace the oil pump.\n");
                object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), docs.ToList(), false, Path.GetDirectoryName(docs[0]));
                var project = new ProjectDocument();
                Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null,
                    new object[] { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), project, createParams, docSource, null }));
                project.FinalizeProjectCreation(true);
                RentaZoApp.Instance.CurrentProject = project;

                // The new-session form shown, its minimum frequency set to 2 and OK pressed.
                TermExtractionOptions config;
                using (var form = new RentaZo.TEX.Gui.NewTermExtractionSessionForm("eng", RentaZo.Common.Defines.MyComputerUrl,
                    new RentaZo.TEX.Gui.NewTermExtractSessionFormGuiDefaults { TranslationDocsAvailable = true }, new string[0]))
                {
                    EventHandler idle = null;
                    idle = (s, e) =>
                    {
                        if (!form.Visible)
                            return;
                        System.Windows.Forms.Application.Idle -= idle;
                        form.Controls.Find("tbOptionsMinFreq", true).Single().Text = "2";
                        ((System.Windows.Forms.Button)form.Controls.Find("btnOK", true).Single()).PerformClick();
                    };
                    System.Windows.Forms.Application.Idle += idle;
                    Assert.Equal(System.Windows.Forms.DialogResult.OK, form.ShowDialog(mainWindow));
                    config = form.Config;
                }
                config.ExtractionSourceLanguagePair = new RentaZo.Common.LanguagePair("eng", "ger");
                config.TranslationDocuments = project.TranslationInfos.Select(i => new TermExtractionOptions.TranslationDocInfo { Guid = i.DocumentGuid, Name = i.Name, TargetLang = i.TargetLangCode }).ToList();
                config.TMs = new List<TermExtractionOptions.TMInfo>();
                config.LiveDocs = new List<TermExtractionOptions.RefDocInfo>();
                config.TBs = new List<TermExtractionOptions.TBInfo>();
                Assert.Equal(2, config.TranslationDocuments.Count);

                var job = TermExtractionController.CreateForExtraction(mainWindow, project.ProjectDirectory, config);
                job.ExecuteWithProgressForm();
                Assert.True(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception?.ToString());
                var candidates = (System.Collections.IEnumerable)job.Document.Data.GetType().GetProperty("Candidates", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(job.Document.Data);
                var listed = candidates.Cast<RentaZo.TEX.Data.Candidate>().ToDictionary(c => string.Join(" ", c.OriginalSourceTerm.Words), c => c.CountWithoutChildren);
                Assert.Equal(3, listed["oil pump"]);

                // Removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                var block = project.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        });
    }
}
