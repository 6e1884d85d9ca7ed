using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    public class StatisticsDialogTests
    {
        // A local project's statistics as its Statistics command runs them (the dialog of
        // PreTranslateAndStatisticsController.ExecuteStatisticsOnClient, its Analyze): the run under its progress form ends
        // without the general error box, and the dialog holds the result.
        [Fact]
        public void StatisticsRun_EndsWithoutTheErrorBox() => ProgramStart.InProgramFolder(() =>
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string dir = Path.Combine(Path.GetTempPath(), "stat" + Guid.NewGuid().ToString("N"));
                ProgramStart.TMsAndProjectsIn(dir);
                // The project as the new project wizard writes it (its first page, then its Finish), made the current one.
                var project = new ProjectDocument();
                project.ProjectInfo.CoreInfo.CreatedBy = SystemInformation.UserName;
                using (var page = new RentaZo.Project.Dialogs.ProjectCreateForms.NpGeneralInfoControl(project))
                {
                    Control find(string name) => page.Controls.Find(name, true).Single();
                    ((RentaZo.Controls.LanguageControl)find("languageControlSourceLanguage")).SelectedLanguage = new RentaZo.Languages.Language("eng");
                    ((RentaZo.Controls.LanguageControl)find("languageControlTargetLanguage")).SelectedLanguage = new RentaZo.Languages.Language("ger");
                    find("txtProjectName").Text = "Statistics";
                }
                project.InheritGlobalSettings();
                project.blockSaving = false;
                project.FinalizeProjectCreation(false);
                RentaZoApp.Instance.CurrentProject = project;
                string src = Path.Combine(dir, "a.xml");
                File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<document>\n  <p>Hello world.</p>\n</document>\n");
                typeof(ProjectDocument).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Single(m => m.Name == "ImportDocuments" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string[])).Invoke(project, new object[] { new[] { src } });

                // Analyze is pressed once the dialog shows; any window but the dialog and the run's progress form (the error box)
                // is noted and closed.
                var others = new List<string>();
                bool analyzed = false;
                object result = null;
                EventHandler idle = (s, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                    {
                        if (form is StatisticsForm && !analyzed)
                        {
                            analyzed = true;
                            ((Button)form.Controls.Find("bAnalyze", true).Single()).PerformClick();
                            result = typeof(StatisticsForm).GetField("result", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                            form.Close();
                        }
                        else if (!(form is StatisticsForm) && !(form is RentaZo.Common.ProgressForm))
                        {
                            others.Add(form.GetType().Name + ": " + form.Text);
                            form.Close();
                        }
                    }
                };
                System.Windows.Forms.Application.Idle += idle;
                try { PreTranslateAndStatisticsController.ExecuteStatisticsOnClient(mainWindow, project); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Empty(others);
                Assert.IsType<StatisticsResult.StatInfo>(result);
                // Removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
                var block = project.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        });
    }
}
