using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Project;
using RentaZo.Project.Dialogs;
using RentaZo.Project.ProjectOperations.TrackedChangesAnalysis;
using Xunit;

namespace RentaZo.Tests
{
    public class TrackedChangesAnalysisTests
    {
        // The tracked changes analysis of a project's documents as its command opens its dialog on the shown project (the
        // window's command manager) and the dialog runs it (Calculate: the job behind a progress form, then the report page
        // built from the embedded template), and the page it exports.
        // It runs in an application domain of its own, as a new start of the program, in the program's folder as built.
        [Fact]
        public void ProjectIsAnalysed_AndTheReportPageExported()
        {
            ProgramStart.InProgramFolder(run);
        }

        private static void run()
        {
            // The program's start, behind its activation check (no key: the program stays unactivated).
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ProgramStart.TMsAndProjectsIn(root);

                var document = ProgramStart.ProjectFromTemplate(mainWindow, root, "Tracked changes", "doc.md", "# Title\n\nHello world.\n\nHello world.\n");
                document.FinalizeProjectCreation(true);
                RentaZo.Application.RentaZoApp.Instance.CurrentProject = document;
                mainWindow.Show();
                RentaZo.Application.RentaZoApp.Instance.WindowManager.OnShowDocument(document, true);

                // The command on the project, Calculate pressed in its dialog: the page it shows is the template filled, every
                // placeholder replaced, the document named and the total row's segments counted. Any other window is noted and closed.
                string page = null;
                var others = new List<string>();
                string exported = Path.Combine(root, "analysis.html");
                EventHandler idle = (s, e) =>
                {
                    foreach (var other in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                        .Where(f => f != mainWindow && f.Visible && !(f is TrackedChangesAnalysisReportForm) && !(f is RentaZo.Common.ProgressForm)).ToList())
                    {
                        others.Add(other.GetType().Name + ": " + other.Text);
                        other.Close();
                    }
                    var form = System.Windows.Forms.Application.OpenForms.OfType<TrackedChangesAnalysisReportForm>().FirstOrDefault();
                    if (form == null || !form.Visible || page != null)
                        return;
                    ((System.Windows.Forms.Button)form.Controls.Find("btnCalculate", true).Single()).PerformClick();
                    var handler = (TrackedChangesAnalysisResultHandler)typeof(TrackedChangesAnalysisReportForm)
                        .GetField("resultHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Assert.NotNull(handler);
                    handler.ExportHtml(exported);
                    page = File.ReadAllText(exported);
                    form.Close();
                };
                System.Windows.Forms.Application.Idle += idle;
                try { Assert.True(mainWindow.WindowCommandManager.GetCommand(RentaZo.ApplicationFramework.AppCommands.TrackedChangesAnalysis).Execute()); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Empty(others);
                Assert.NotNull(page);
                Assert.DoesNotContain("*PH", page);
                Assert.Contains("\"doc.md\",", page);
                // The title and the two paragraphs are the document's three segments.
                Assert.Contains("<th class=\"l-Total\"></th><td>3</td>", page);

                var block = document.RefreshProjectAdminInfoBlock();
                Assert.True(RentaZo.Application.RentaZoApp.Instance.TryCloseCurrentlyOpenProject());
                ProjectRegisty.Remove(block);
            }
        }
    }
}
