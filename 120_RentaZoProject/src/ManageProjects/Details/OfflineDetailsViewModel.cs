/*
 * Details panel for a single offline project. Apply passes the project to the project and progress
 * sub-view-models, then replaces the visible commands with open and backup.
 */
using System.Collections.Generic;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    internal class OfflineDetailsViewModel : DetailsViewModelBase, IOfflineDetailsViewModel
    {
        public IProjectViewModel ProjectViewModel { get; }
        public IProgressViewModel ProgressViewModel { get; }

        public OfflineDetailsViewModel(IProjectViewModel projectViewModel, IProgressViewModel progressViewModel)
        {
            this.ProjectViewModel = projectViewModel;
            this.ProgressViewModel = progressViewModel;
        }

        public void Apply(ProjectItemViewModel project)
        {
            ProjectViewModel.Apply(project);
            ProgressViewModel.Apply(project);

            Commands.Clear();

            // A one-item list makes open, backup and canExecute all act on this project alone.
            this.projects = new List<ProjectItemViewModel>() { project };

            Commands.Add(openCommand);
            Commands.Add(backupCommand);
        }
    }
}
