using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerPostTransAnalysisReportSettingsTests
    {
        // The template's post-translation analysis settings, one file per user: a path rule with the translator username
        // placeholder is taken on OK (no box refuses it) and saved.
        [Fact]
        public void SeparateFilePerUser_TranslatorUsernameRule_IsAccepted() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string rule = @"Reports\{TranslatorUsername}";
                var settings = new RunPostTranslationAnalysisSettings { ExportToFile = true, SeparateFiles = true, ExportPathRule = rule };
                using (var dialog = new ServerPostTransAnalysisReportSettingsForm(settings, ProjectTemplateData.CreateDefault()))
                {
                    settings.ExportPathRule = null;
                    var boxes = new List<string>();
                    int step = 0;
                    EventHandler idle = (s, e) =>
                    {
                        var shown = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible && f.Modal).ToList();
                        foreach (var box in shown)
                        {
                            boxes.Add(string.Join(" ", ProgramStart.Descendants(box).Select(c => c.Text)));
                            box.Close();
                        }
                        if (shown.Count > 0 || !dialog.Visible)
                            return;
                        ((Button)dialog.Controls.Find(step++ == 0 ? "btnOk" : "btnCancel", true).Single()).PerformClick();
                    };
                    System.Windows.Forms.Application.Idle += idle;
                    DialogResult result;
                    try { result = dialog.ShowDialog(); }
                    finally { System.Windows.Forms.Application.Idle -= idle; }
                    Assert.Empty(boxes);
                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal(rule, settings.ExportPathRule);
                }
            }
        });
    }
}
