using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework;
using Xunit;

namespace RentaZo.Tests
{
    // The main window after the program's start: the ribbon follows the commands that have handlers, the application button
    // opens the application menu, and the window's commands mended here run through its command manager.
    public class MainWindowMenuTests
    {
        private static T Field<T>(MainWindow mainWindow, string name) =>
            (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);

        private static void Settle()
        {
            for (int i = 0; i < 20; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        // After the start no document is open: the Hidden page is hidden, the Project page shows, and a page's command without
        // a handler is disabled; the application menu's Logs and Reset user interface have the window's handlers.
        [Fact]
        public void Start_HidesTheHiddenPage_AndDisablesCommandsWithoutHandler()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    var ribbon = Field<RibbonControl>(mainWindow, "ribbonControl1");
                    Assert.False(ribbon.Pages.GetPageByName("rpHidden").Visible, "rpHidden");
                    Assert.False(ribbon.Pages.GetPageByName("rpRentaZo").Visible, "rpRentaZo");
                    Assert.True(ribbon.Pages.GetPageByName("rpProject").Visible, "rpProject");
                    Assert.False(mainWindow.WindowCommandManager.GetCommand(AppCommands.Paste).IsEnabled, "Paste");
                    Assert.True(mainWindow.CommandDispatcher.HasCommandHandler(AppCommands.Logs), "Logs");
                    Assert.True(mainWindow.CommandDispatcher.HasCommandHandler("ResetGui"), "ResetGui");
                }
            });
        }

        // The shown window: every button of the Project page's groups lies inside its group; the application button opens
        // the application menu with its buttons and pages, the Options page shows the options, and the back button closes it.
        [Fact]
        public void ApplicationButton_OpensTheApplicationMenu_AndGroupsShowEveryButton()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    mainWindow.Size = new System.Drawing.Size(1400, 900);
                    mainWindow.Show();
                    Settle();
                    var ribbon = Field<RibbonControl>(mainWindow, "ribbonControl1");
                    var groups = ribbon.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<GroupBox>()).ToList();
                    Assert.NotEmpty(groups);
                    foreach (var group in groups)
                    {
                        var buttons = group.Controls.OfType<FlowLayoutPanel>().Single();
                        Assert.All(buttons.Controls.Cast<Control>(), b => Assert.True(buttons.ClientRectangle.Contains(b.Bounds), group.Text + ": " + b.Text));
                    }

                    var applicationButton = ribbon.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).First();
                    applicationButton.PerformClick();
                    Settle();
                    var menu = Field<BackstageViewControl>(mainWindow, "applicationMenu");
                    Assert.True(menu.Visible);
                    var entries = menu.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().ToList();
                    var captions = entries.Select(b => b.Text).ToList();
                    foreach (var caption in new[] { "Close project", "Logs", "Reset user interface", "Resources", "Options", "Exit" })
                        Assert.Contains(caption, captions);
                    Assert.False(entries.Single(b => b.Text == "Close project").Enabled);
                    entries.Single(b => b.Text == "Options").PerformClick();
                    Settle();
                    var page = menu.Controls.OfType<Panel>().Single(p => !(p is FlowLayoutPanel)).Controls.OfType<BackstageViewClientControl>().Single();
                    Assert.Contains("Options", page.Controls.OfType<GalleryControl>().Single().Controls[0].Controls.OfType<Button>().Select(b => b.Text));
                    menu.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().First().PerformClick();
                    Assert.False(menu.Visible);
                }
            });
        }

        // Customize ribbon (the ribbon's context menu, the application's command): the customization form opens with its trees.
        [Fact]
        public void CustomizeRibbon_OpensTheCustomizationForm()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    Assert.True(ShowsAndCloses<RentaZo.Project.RibbonLayout.RibbonCustomizationForm>(() =>
                        CommandManager.Instance.GetCommand(AppCommands.CustomizeRibbon).Execute()));
                }
            });
        }

        // The start-up wizard (its LanguageTerminal page asks the stored account when the form is made) opens.
        [Fact]
        public void StartupWizard_Opens()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                {
                    // The shown window, as when the command runs: the wizard's appearance page reads the editor options, which
                    // the window's thread makes.
                    mainWindow.Show();
                    // A new user's projects folder (earlier tests of the run keep theirs in the user's settings): closing the
                    // wizard then undoes no custom folder, whose check asks about a path without a drive letter.
                    RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsCustomPath = null;
                    Assert.True(ShowsAndCloses<RentaZo.Project.Dialogs.StartupWizardForm>(() =>
                        CommandManager.Instance.GetCommand(AppCommands.StartupWizard).Execute()));
                }
            });
        }

        // Reset user interface resets the active document's layout (its Reset current layout); with no document open there is
        // none to reset and the command reports it not done.
        [Fact]
        public void ResetGui_WithNoDocument_ResetsNothing()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (var mainWindow = ProgramStart.Program())
                    Assert.False(mainWindow.WindowCommandManager.GetCommand("ResetGui").Execute());
            });
        }

        /// <summary>Runs <paramref name="run"/>, closing the form of <typeparamref name="TForm"/> once it shows; true when it showed.</summary>
        private static bool ShowsAndCloses<TForm>(Func<bool> run) where TForm : Form
        {
            bool shown = false;
            string other = null;
            EventHandler idle = (s, e) =>
            {
                // A box or form the command shows before its own is closed and named.
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (form is TForm)
                        shown = true;
                    else
                        other = form.GetType().Name + ": " + form.Text;
                    form.Close();
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try
            {
                Assert.True(run());
            }
            finally
            {
                System.Windows.Forms.Application.Idle -= idle;
            }
            Assert.Null(other);
            return shown;
        }
    }
}
