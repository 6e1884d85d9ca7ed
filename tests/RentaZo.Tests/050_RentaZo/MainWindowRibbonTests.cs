using System.Linq;
using System.Reflection;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using Xunit;

namespace RentaZo.Tests
{
    // The main window as the program's start makes it: its ribbon has the window's pages, and the window's own commands
    // (new project, close project, import package, logins) are buttons of the ribbon, commands of the window and bound to
    // the window-level handler; its server selector is the application's.
    public class MainWindowRibbonTests
    {
        [Fact]
        public void Start_BuildsTheRibbon_WithTheWindowsCommandsBoundToTheirHandlers()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    var ribbon = (RibbonControl)typeof(MainWindow).GetField("ribbonControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                    var pages = ribbon.Pages.Select(p => p.Name).ToList();
                    foreach (var page in new[] { "rpProject", "rpDocuments", "rpPreparation", "rpTranslation", "rpReview", "rpEdit", "rpView", "rpWorkflow" })
                        Assert.Contains(page, pages);
                    Assert.Same(ribbon, mainWindow.Ribbon);

                    var items = ribbon.Items.Cast<DevExpress.XtraBars.BarItem>().Select(i => i.Name).ToList();
                    foreach (var id in new[] { AppCommands.NewProject, AppCommands.CloseProject, AppCommands.ImportPackage, AppCommands.ImportPackageIntoExistingProject, AppCommands.ManageLogins })
                    {
                        Assert.Contains("r_" + id, items);
                        Assert.NotNull(mainWindow.WindowCommandManager.GetCommand(id));
                        Assert.True(mainWindow.CommandBindingTable.Contains(id), id);
                    }
                    Assert.True(mainWindow.CommandBindingTable.Contains(AppCommands.EscapePressed));
                    // The start's update leaves enabled the commands that are bound: Import package's drop-down opens to its two items.
                    var importPackage = ribbon.Items.Cast<DevExpress.XtraBars.BarItem>().Single(i => i.Name == "r_" + AppCommands.ImportPackage);
                    Assert.True(importPackage.Enabled && mainWindow.WindowCommandManager.GetCommand(AppCommands.ImportPackage).IsEnabled);
                    // The server selector beside Manage logins is the application's, which the project screen asks when a project opens.
                    Assert.Contains("rb_ServerSelector", items);
                    Assert.NotNull(RentaZo.Application.RentaZoApp.Instance.SelectedServerOnMainWindow);
                    // The application menu's buttons are bound to their commands, with the string table's captions; the window's
                    // own commands follow its command updates (its handler reads the application menu's server selectors): no
                    // project is open, so Close project is disabled.
                    var close = (BackstageViewButtonItem)typeof(MainWindow).GetField("rm_CloseProject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                    Assert.Equal("Close project", close.Caption);
                    mainWindow.UpdateCommandUI();
                    Assert.False(mainWindow.CommandBindingTable[AppCommands.CloseProject].IsEnabled);
                }
            });
        }

        // New project from the ribbon as an unactivated copy runs it: the command stops at its licence check (no key: no
        // wizard, no project) and goes back to the dashboard, which hosts WPF and is not there where WPF is not installed.
        [Fact]
        public void NewProject_StopsAtTheLicenceCheck()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    Assert.True(mainWindow.WindowCommandManager.GetCommand(AppCommands.NewProject).Execute());
                    Assert.Null(RentaZo.Application.RentaZoApp.Instance.CurrentProject);
                }
            });
        }
    }
}
