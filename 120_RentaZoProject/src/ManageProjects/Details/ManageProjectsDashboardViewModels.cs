/*
 * Base view model for the dashboard details panels. It builds open, backup and reassign buttons
 * from shared localized text and images, and all three use the same canExecute check. It never
 * adds them to Commands; subclasses set projects and pick which buttons to show. Open acts on the
 * first project only. Backup and reassign act on the whole selection, going through the first
 * project's command handler or server address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using System.Windows.Media.Imaging;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ServerProject.ReassignWizard;
using RentaZo.Common;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Static readonly fields are set once, on first use, and then shared by every details view
    /// model instance.
    /// </summary>
    internal static class DetailsCommands
    {
        public static readonly string OpenText = RentaZoResourceManager.Instance.GetString("Dashboard.Details.Commands.Open");
        public static readonly BitmapImage OpenImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/" + "Details-WPF/OpenManage.png");
        public static readonly string BackupText = RentaZoResourceManager.Instance.GetString("Dashboard.Details.Commands.Backup");
        public static readonly BitmapImage BackupImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/" + "Details-WPF/Backup.png");
        public static readonly string ReassignText = RentaZoResourceManager.Instance.GetString("Dashboard.Details.Commands.Reassign");
        public static readonly BitmapImage ReassignImage = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/" + "Details-WPF/Reassign.png");
    }

    public class DetailsViewModelBase : ViewModelBase, IDetailsViewModelBase
    {
        public ObservableCollection<BigCommand> Commands { get; private set; }

        /// <summary>
        /// Subclasses must assign this before the commands are evaluated, because canExecute and
        /// the actions read it directly.
        /// </summary>
        protected List<ProjectItemViewModel> projects;

        protected BigCommand openCommand;
        protected BigCommand backupCommand;
        protected BigCommand reassignCommand;

        public DetailsViewModelBase()
        {
            Commands = new ObservableCollection<BigCommand>();

            openCommand = new BigCommand
            {
                Command = new RelayCommand(openProject, canExecute),
                Icon = DetailsCommands.OpenImage,
                Text = DetailsCommands.OpenText,
            };

            backupCommand = new BigCommand
            {
                Command = new RelayCommand(backupProjects, canExecute),
                Icon = DetailsCommands.BackupImage,
                Text = DetailsCommands.BackupText,
            };

            reassignCommand = new BigCommand
            {
                Command = new RelayCommand(reassignProjects, canExecute),
                Icon = DetailsCommands.ReassignImage,
                Text = DetailsCommands.ReassignText,
            };
        }

        /// <summary>
        /// An empty selection disables every button. Otherwise only the first project's handler is
        /// checked for recycle bin mode.
        /// </summary>
        protected bool canExecute()
        {
            if (!projects.Any())
                return false;
            return !projects.First().CommandHandler.IsRecycleBinModeEnabled;
        }

        protected void openProject()
        {
            // The guard repeats canExecute's empty check, so a direct call on an empty list does
            // nothing.
            var selectedProject = projects.FirstOrDefault();
            if (selectedProject != null)
            {
                selectedProject.CommandHandler.Open(selectedProject);
            }
        }

        protected void backupProjects()
        {
            var selectedProject = projects.FirstOrDefault();
            if (selectedProject != null)
            {
                // The first project's handler receives the full list, so a single call backs up
                // every selected project.
                selectedProject.CommandHandler.Backup(projects);
            }
        }

        /// <summary>
        /// Virtual so a subclass can call the Guid overload with a preselected user. The base
        /// passes null, meaning no preselection.
        /// </summary>
        protected virtual void reassignProjects()
        {
            reassignProjects(null);
        }

        protected void reassignProjects(Guid? selectedUserGuid)
        {
            // First() throws on an empty list, which canExecute prevents for button invocations.
            // All selected ids go to one server address taken from the first project, and the
            // modal dialog is disposed when it closes.
            var projectItemViewModel = projects.First();

            using (var form = new ReplaceUserForm(projectItemViewModel.ServerAddress, projects.Select(s => s.Id).ToArray(), selectedUserGuid))
            {
                form.ShowDialog();
            }
        }
    }
}
