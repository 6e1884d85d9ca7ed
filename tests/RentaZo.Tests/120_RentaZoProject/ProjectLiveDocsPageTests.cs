using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectLiveDocsPageTests
    {
        // A new project's home as the program shows it: its Reference documents tab picked, the ribbon's Use in project command
        // (the window's command, which the project's window routes to the page shown) adds the selected local corpus to the
        // project (the project's corpus list holds it, the page shows it checked as the project's), its Remove from project
        // command takes it out again; the project then closes. No other window opens.
        [Fact]
        public void ReferenceDocumentsPage_AddsAndRemovesACorpus() => ProgramStart.InProgramFolder(run);

        static void run() => NewProjectReportsTests.inProgram((mainWindow, project) =>
        {
            CorpusInfo corpus = CorpusListTests.NewCorpus("Project");
            // The window at a working size: the list shows its rows (Mono's grid fails to scroll to a row when it shows none).
            mainWindow.Bounds = new System.Drawing.Rectangle(0, 0, 1300, 850);
            var home = (Control)project.DocumentControl;
            var tabs = home.Controls.OfType<TabControl>().Single();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == RentaZoResourceManager.Instance.GetString("Project.Category.ReferenceDocuments"));
            var page = home.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<ReferenceDocumentResourceControl>()).Single(p => p.Visible);
            var grid = (DataGridView)page.Controls.Find("dataGridView", true).Single();
            var others = new List<string>();
            EventHandler idle = (s, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                {
                    others.Add(form.GetType().Name + ": " + form.Text);
                    form.Close();
                }
            };
            // The corpus's row once the page's list shows it in the given state; it is made the current row, as a click does.
            DataGridViewRow row(ProjectState state)
            {
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                {
                    System.Windows.Forms.Application.DoEvents();
                    var found = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((DisplayedRecordBase)r.DataBoundItem).Name == corpus.Name);
                    if (found != null && ((DisplayedRecordBase)found.DataBoundItem).PartOfProject == state)
                    {
                        grid.CurrentCell = found.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                        return found;
                    }
                }
                throw new TimeoutException("no row of " + corpus.Name + " in state " + state);
            }
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                row(ProjectState.NotMember);
                Assert.True(mainWindow.WindowCommandManager.GetCommand(ResourceCommands.ProjectUse).Execute());
                Assert.Equal(CheckState.Checked, ((DisplayedRecordBase)row(ProjectState.Member).DataBoundItem).ProjectStateImage);
                Assert.Contains(corpus.Guid, project.ProjectInfo.RDProjectInfos.GetGuids());

                Assert.True(mainWindow.WindowCommandManager.GetCommand(ResourceCommands.ProjectRemove).Execute());
                row(ProjectState.NotMember);
                Assert.DoesNotContain(corpus.Guid, project.ProjectInfo.RDProjectInfos.GetGuids());
            }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            Assert.Empty(others);
        });
    }
}
