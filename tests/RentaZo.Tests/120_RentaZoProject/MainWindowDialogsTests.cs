using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    // The main window's dialogs as the program opens them: Options (its Locations and TM plug-ins pages), Customize ribbon
    // and the start-up wizard, each with the boxes it shows noted.
    public class MainWindowDialogsTests
    {
        private static T Field<T>(object owner, Type type, string name) =>
            (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        /// <summary>Options as its command makes it (ConstructForm, on the form's thread there), shown on <paramref name="page"/>.</summary>
        private static Form Options(string page)
        {
            Type type = typeof(GlobalSettingsForm);
            var form = (Form)System.Activator.CreateInstance(type, true);
            type.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { form, page, "", "", null });
            form.Show();
            Select(form, page);
            return form;
        }

        /// <summary>Selects <paramref name="page"/> in the Options list, as the user does; the page shown after it.</summary>
        private static Control Select(Form options, string page)
        {
            var list = Field<ListBox>(options, typeof(Controls.Settings.SettingsForm), "listBoxSettings");
            list.SelectedItem = list.Items.Cast<Common.Interfaces.ConfigPageInfo>().Single(p => p.ConfigPageName == page);
            return Field<TabControl>(options, typeof(Controls.Settings.SettingsForm), "tabControl").SelectedTab.Controls.OfType<UserControl>().Single();
        }

        /// <summary>
        /// Runs <paramref name="run"/>; the first modal <typeparamref name="TForm"/> it shows goes to <paramref name="act"/>, which
        /// closes it; any other modal form (a box) is noted with its texts and closed (No).
        /// </summary>
        private static List<string> Boxes<TForm>(Action run, Action<TForm> act = null) where TForm : Form
        {
            var boxes = new List<string>();
            bool acted = false;
            Exception failed = null;
            EventHandler idle = (s, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (!(form is TForm dialog))
                    {
                        boxes.Add(form.Text + ": " + string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)));
                        form.Close();
                    }
                    else if (!acted)
                    {
                        acted = true;
                        try { act(dialog); }
                        catch (Exception ex) { failed = ex; dialog.Close(); }
                    }
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try { run(); }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            if (failed != null) throw new Exception("In the dialog", failed);
            return boxes;
        }

        private static void Settle()
        {
            for (int i = 0; i < 30; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        // Options' Locations page, filled with the user's folders on this machine, is left for the next page (its check of
        // folders not on a local drive passes them); a folder edited to a network share is not local, and the page stays.
        [Fact]
        public void OptionsLocations_KeepsThePageOnlyForANetworkFolder() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            using (var form = Options(GlobalSettingsForm.Locations))
            {
                var locations = (RentaZo.Application.LocationControl)Select(form, GlobalSettingsForm.Locations);
                Assert.IsType<RentaZo.Project.GlobalSettings.UpdatesNewsControl>(Select(form, GlobalSettingsForm.Updates));

                Select(form, GlobalSettingsForm.Locations);
                Field<TextBox>(locations, locations.GetType(), "txtTMPath").Text = @"\\server\share\TMs";
                Assert.Same(locations, Select(form, GlobalSettingsForm.Updates));
            }
        });

        // Options' TM plug-ins page names each plug-in the program loaded.
        [Fact]
        public void OptionsTMPlugins_ListsEachPluginByName() => PluginHost.InNewProgram(() =>
        {
            using (PluginHost.Start())
            using (var form = Options(GlobalSettingsForm.TMPlugins))
            {
                var list = Select(form, GlobalSettingsForm.TMPlugins).Controls.OfType<CheckedListBox>().Single();
                var names = TranslationEnvironment.TMPlugin.TMPluginManager.Instance.Directors.Select(d => d.Director.FriendlyName).ToList();
                Assert.Equal(3, names.Distinct().Count());
                Assert.Equal(names, list.Items.Cast<object>().Select(list.GetItemText));
            }
        });

        // Customize ribbon: a command moved up in its group, and an entry moved up in the Quick Access toolbar's own view, are
        // moved in the layout that OK applies; the page's groups stay.
        [Fact]
        public void CustomizeRibbon_MoveUp_MovesTheSelectedCommand() => ProgramStart.InNewProgram(() =>
        {
            string saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Common.AppDefines.ClientAppDirName, "UserRibbonLayout.xml");
            byte[] before = File.Exists(saved) ? File.ReadAllBytes(saved) : null;
            try
            {
                using (ProgramStart.Program())
                {
                    string page = null;
                    int group = -1;
                    List<string> groups = null, commands = null, toolbar = null;
                    Assert.Empty(Boxes<RentaZo.Project.RibbonLayout.RibbonCustomizationForm>(() => Assert.True(CommandManager.Instance.GetCommand(AppCommands.CustomizeRibbon).Execute()), form =>
                    {
                        var tree = Field<TreeView>(form, form.GetType(), "tvRightTree");
                        var groupNode = tree.Nodes.Cast<TreeNode>().Skip(1).SelectMany(p => p.Nodes.Cast<TreeNode>()).First(g => g.Nodes.Count > 1);
                        page = groupNode.Parent.Name;
                        group = groupNode.Index;
                        groups = groupNode.Parent.Nodes.Cast<TreeNode>().Select(g => g.Text).ToList();
                        commands = groupNode.Nodes.Cast<TreeNode>().Select(c => c.Name).ToList();
                        tree.SelectedNode = groupNode.Nodes[1];
                        Field<Button>(form, form.GetType(), "bGroupMoveUp").PerformClick();
                        var left = Field<TreeView>(form, form.GetType(), "tvLeftTree");
                        tree.SelectedNode = tree.Nodes[0];
                        foreach (var command in left.Nodes.Cast<TreeNode>().SelectMany(p => p.Nodes.Cast<TreeNode>()).SelectMany(g => g.Nodes.Cast<TreeNode>()).Take(2).ToList())
                        {
                            left.SelectedNode = command;
                            Field<Button>(form, form.GetType(), "bAddCommand").PerformClick();
                        }
                        // Two commands added to the Quick Access toolbar; then the toolbar alone, as the user chooses it: its second entry moved up.
                        var view = Field<ComboBox>(form, form.GetType(), "cbRibbonPages");
                        view.SelectedIndex = 1;
                        form.GetType().GetMethod("cbRibbonPages_SelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { view, EventArgs.Empty });
                        toolbar = tree.Nodes.Cast<TreeNode>().Select(c => c.Name).ToList();
                        tree.SelectedNode = tree.Nodes[1];
                        Field<Button>(form, form.GetType(), "bGroupMoveUp").PerformClick();
                        Field<Button>(form, form.GetType(), "bOk").PerformClick();
                    }));
                    var layout = RibbonLayoutStoreHandler.CurrentCustomLayout;
                    var stored = new[] { layout.WorkFlowPage, layout.QuickAccessPage, layout.OnlineProjectWorkflowPage }.Single(p => p.Name == page);
                    Assert.Equal(groups, stored.Groups.Select(g => g.Text));
                    Assert.Equal(new[] { commands[1], commands[0] }.Concat(commands.Skip(2)), stored.Groups[group].Items);
                    Assert.Equal(new[] { toolbar[1], toolbar[0] }.Concat(toolbar.Skip(2)), layout.QuickAccessToolBar.Items);
                }
            }
            finally
            {
                if (before != null) File.WriteAllBytes(saved, before);
                else File.Delete(saved);
            }
        });

        // The start-up wizard from its command: each page the user moves on to draws its own controls, with no box on the way.
        [Fact]
        public void StartupWizard_EachPageDraws() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                // The shown window, as when the command runs (the appearance page reads the editor options its thread makes); a
                // new user's projects folder.
                mainWindow.Show();
                Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsCustomPath = null;
                var drawn = new List<string>();
                Assert.Empty(Boxes<Project.Dialogs.StartupWizardForm>(() => Assert.True(CommandManager.Instance.GetCommand(AppCommands.StartupWizard).Execute()), wizard =>
                {
                    var next = Field<Button>(wizard, wizard.GetType(), "btnNext");
                    var pages = Field<Panel>(wizard, wizard.GetType(), "pnlPage").Controls.Cast<Project.Dialogs.StWizBaseControl>().ToList();
                    foreach (var page in pages)
                        Field<Control>(page, typeof(Project.Dialogs.StWizBaseControl), "leftPanel").Paint += (s, e) => drawn.Add(page.GetType().Name);
                    for (int i = 0; i < 6; i++, next.PerformClick())
                        Settle();
                    wizard.Close();
                }));
                Assert.Equal(new[] { "StWizLocationsControl", "StWizAppearanceControl", "StWizLayoutControl", "StWizTermPluginControl", "StWizMTControl", "StWizIgnoreListControl" }, drawn.Distinct());
            }
        });

        // Rename of a local project: the name of an existing project folder, typed with spaces around it, is refused as taken
        // (a box says so) and the dialog stays open, to be cancelled.
        [Fact]
        public void RenameProject_TakenNameWithSpaces_IsRefused() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            using (var dialog = new Project.Dialogs.RenameProjectDialog { ProjectName = "Mine", IsLocal = true })
            {
                var user = Controls.Application.UserSettings.UserApplicationData.Instance;
                user.ProjectsCustomPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path.Combine(user.ProjectsPath, "Taken"));
                var boxes = new List<string>();
                int step = 0;
                EventHandler idle = (s, e) =>
                {
                    var shown = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible && f.Modal).ToList();
                    foreach (var box in shown)
                    {
                        boxes.Add(box.Text);
                        box.Close();
                    }
                    if (shown.Count > 0 || !dialog.Visible)
                        return;
                    if (step++ == 0)
                    {
                        Field<TextBox>(dialog, dialog.GetType(), "tbProjectName").Text = " Taken ";
                        Field<Button>(dialog, dialog.GetType(), "btnOk").PerformClick();
                    }
                    else
                        Field<Button>(dialog, dialog.GetType(), "btnCancel").PerformClick();
                };
                System.Windows.Forms.Application.Idle += idle;
                try { Assert.Equal(DialogResult.Cancel, dialog.ShowDialog()); }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Equal(Common.RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Caption"), Assert.Single(boxes));
                Directory.Delete(user.ProjectsPath, true);
            }
        });
    }
}
