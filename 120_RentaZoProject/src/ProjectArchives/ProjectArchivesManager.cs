/*
 * Sets up the archive list view: it creates the view model, hands it to the view, and builds a
 * context menu with restore and delete entries that it attaches to the view. Each menu entry gets
 * a localized header and an icon chosen by its command id. Each entry is also registered with the
 * current window's command manager under that id.
 */
using System;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Project.TabDocuments.Dashboard.PM;
using System.Windows;
using System.Windows.Controls;
using Image = System.Windows.Controls.Image;
using RentaZo.Controls;
using System.Windows.Media.Imaging;

namespace RentaZo.Project.ProjectArchives
{
    public class ProjectArchivesManager
    {
        private ContextMenu cmProjectArchivesView;

        private readonly ProjectArchivesViewModel viewModel;

        public ProjectArchivesManager(ProjectArchivesView view, PMDashboardViewModel dashboardViewModel)
        {
            // Checked first, so no view model is created for a missing view. The dashboard view
            // model is passed on without a check.
            if (view == null) throw new ApplicationException("projectArchivesView can not be NULL.");
            viewModel = new ProjectArchivesViewModel(view, dashboardViewModel);
            view.SetViewModel(viewModel);
            // Must run before SetContextMenu, because the menu field is only assigned inside
            // buildContextMenu.
            buildContextMenu();
            view.SetContextMenu(cmProjectArchivesView);
        }

        public ProjectArchivesViewModel ViewModel
        {
            get
            {
                return viewModel;
            }
        }

        private ReleaseableMenuItem createContextMenuItem(string commandId, string stringResource, bool hasIcon = true)
        {
            var item = new ReleaseableMenuItem()
            {
                Header = RentaZoResourceManager.Instance.GetTrickyString("Commands." + stringResource, null).Replace(Environment.NewLine, " ")
            };

            if (hasIcon)
                item.Icon = new Image()
                {
                    Source = new BitmapImage(new Uri("/RentaZo.Controls;component/Resources/ProjectListContextMenu-WPF/" + commandId + ".png", UriKind.Relative))
                };            

            return item;
        }        

        private void addContextMenuItem(string commandId, bool hasIcon = true)
        {
            // Uses the command id as the string resource name as well.
            addContextMenuItem(commandId, commandId, hasIcon);
        }


        private void addContextMenuItem(string commandId, string stringResource, bool hasIcon = true)
        {
            var item = createContextMenuItem(commandId, stringResource, hasIcon);

            cmProjectArchivesView.Items.Add(item);

            // Registers the item with the current window's command manager under the same id used
            // for its icon.
            CommandManager.Instance.CurrentWindowCommandManager.AddCommand(commandId, item);
        }

        private void buildContextMenu()
        {
            // A new menu is created on each call, so the entries below are the only ones it holds.
            cmProjectArchivesView = new ContextMenu();
            addContextMenuItem(AppCommands.RestoreFromArchive);
            addContextMenuItem(AppCommands.DeleteArchive);            
        }
    }
}
