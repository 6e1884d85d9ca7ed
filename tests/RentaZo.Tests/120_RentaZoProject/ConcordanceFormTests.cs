using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.ConcordanceUI;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class ConcordanceFormTests
    {
        // The concordance command (RentaZoDefaultCommandHandler, through the program's start behind its activation check) given
        // a word from the TM editor of the current project's working TM: the concordance form opens and its grid lists the TM's
        // entry that holds the word, a row the form shows in its three columns (before the word, the word, after it), with the
        // entry's translation below.
        [Fact]
        public void ConcordanceFromTheTMEditorListsTheHitOfAWord() => ProgramStart.InProgramFolder(() =>
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                // InitializeApp's step after its activation check, which an unactivated program reaches once the activation wizard
                // is closed: the dictation service, whose command phrases the concordance form takes for its two languages.
                typeof(RentaZoApp).GetMethod("initializeHeyRentaZoService", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                string root = Path.Combine(Path.GetTempPath(), "conc" + Guid.NewGuid().ToString("N"));
                ProgramStart.TMsAndProjectsIn(root);
                ProjectTemplateData template = ProjectTemplateData.CreateDefault();
                template.ProjectTMs.WorkingTMNamingRule = "Concordance TM " + Path.GetFileName(root);
                Assembly asm = typeof(ProjectDocument).Assembly;
                object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                    "Concordance", "Client", "Project", "Subject", "Domain", "concordance", "eng", new List<string> { "ger" },
                    new RentaZo.Common.ResFx.ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
                object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), new List<string>(), false, null);
                var project = new ProjectDocument();
                Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null,
                    new object[] { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), project, createParams, docSource, null }));
                project.FinalizeProjectCreation(true);
                RentaZoApp.Instance.CurrentProject = project;
                ProjectTMManager.Instance.AddEntryToPrimary(SegmentBuilder.CreateFromString("Always close every window first."),
                    SegmentBuilder.CreateFromString("Schließen Sie zuerst alle Fenster."), null, null, null, "ger", "doc", true, Roles.Translator);

                // The working TM's editor, the command's sender (its language pair is the TM's).
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    TMQuerySettingsDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<TMQuerySettingsDialog>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    System.Windows.Forms.Application.Idle -= idle;
                    ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
                };
                System.Windows.Forms.Application.Idle += idle;
                TMDirectEditDocument doc = RentaZoApp.Instance.OpenTMDirectEditDocument(project.TMProjectInfos.Cast<RentaZo.TranslationMemory.Common.TMProjectInfo>().Single().GlobalInfo, Roles.Nothing);
                System.Windows.Forms.Application.Idle -= idle;
                RentaZoApp.Instance.WindowManager.OnShowDocument(doc);

                DefaultCommandHandler.Instance.ExecuteCommand((MainWindowCommandControl)doc.DocumentControl, AppCommands.Concordance, "window");
                ConcordanceForm form = System.Windows.Forms.Application.OpenForms.OfType<ConcordanceForm>().Single();
                Control hits = form.Controls.Find("labelTotalHitsVal", true).Single();
                for (int i = 0; i < 250 && hits.Text == "0"; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal("1", hits.Text);
                var listed = (ConcordanceGridDataBinder)typeof(ConcordanceForm).GetField("dataBinder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                Assert.Equal("Always close every window first.", listed[0].Entry.SourceSegment.FinalPlainText);
                var grid = (ConcordanceGrid)form.Controls.Find("grid", true).Single();
                ConcordanceRowControl row = grid.Controls.OfType<ConcordanceRowControl>().Single(r => r.Visible);
                Assert.Equal(new[] { "Always close every ", "window", " first." },
                    new[] { "ebPrefix", "ebMiddle", "ebSuffix" }.Select(name => row.Controls[name]).Where(c => c.Visible && c.Width > 0).Select(c => c.Text));
                Assert.Equal("Schließen Sie zuerst alle Fenster.", form.Controls.Find("formOtherSide", true).Single().Text);
                ConcordanceForm.CloseConcordance();
                RentaZoApp.Instance.WindowManager.OnCloseDocument(doc);

                var block = project.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        });
    }
}
