/*
 * Shows the details of one project delivered by offline handoff. The constructor stores three
 * child view models. Apply passes the project to all three, and the handoff info to the package
 * one only. It then rebuilds the command list with open and backup.
 */
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    internal class OfflineHandoffDetailsViewModel : DetailsViewModelBase, IOfflineHandoffDetailsViewModel
    {
        public IProjectViewModel ProjectViewModel { get; }
        public IPackageViewModel PackageViewModel { get; }
        public IProgressViewModel ProgressViewModel { get; }

        public OfflineHandoffDetailsViewModel(
            IProjectViewModel projectViewModel,
            IPackageViewModel packageViewModel,
            IProgressViewModel progressViewModel
        )
        {
            this.ProjectViewModel = projectViewModel;
            this.PackageViewModel = packageViewModel;
            this.ProgressViewModel = progressViewModel;
        }

        public void Apply(ProjectItemViewModel project, HandoffInfo handoffInfo)
        {
            this.ProjectViewModel.Apply(project);
            this.ProgressViewModel.Apply(project);
            this.PackageViewModel.Apply(project, handoffInfo);

            // Clearing first keeps repeated Apply calls from stacking duplicate commands. The
            // projects list is replaced with a list holding only this project.
            this.Commands.Clear();
            this.projects = new List<ProjectItemViewModel> { project };
            this.Commands.Add(this.openCommand);
            this.Commands.Add(this.backupCommand);
        }
    }
}
