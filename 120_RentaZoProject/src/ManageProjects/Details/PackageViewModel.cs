/*
 * Holds two strings for the package view: the project's handoff packages folder and the names of
 * every package file in its handoff history. Apply rebuilds both from a project and its handoff
 * info.
 */
using System.IO;
using System.Runtime.CompilerServices;
using RentaZo.Common.Job;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    public class PackageViewModel : ViewModelBase, IPackageViewModel
    {
        private string path;
        private string packages;

        public string Path {
            get => this.path;
            set => this.Set(() => this.Path, ref this.path, value);
        }

        public string Packages {
            get => this.packages;
            set => this.Set(() => this.Packages, ref this.packages, value);
        }

        public void Apply(ProjectItemViewModel project, HandoffInfo handoffInfo)
        {
            // The reset and each append below go through the setter, so each raises the change
            // notification.
            this.Packages = "";
            foreach (HandoffHistoryEntry entry in handoffInfo.History)
            {
                foreach (string fn in entry.PackageFileNames)
                {
                    // Only the file name is kept, one per line, so the text ends with a newline.
                    // For entries with files a\b.zip and c.zip it becomes "b.zip\nc.zip\n".
                    this.Packages += System.IO.Path.GetFileName(fn) + "\n";
                }
            }

            // The folder is derived by HandoffController from the project's folder path, not taken
            // from the handoff info.
            this.Path = HandoffController.GetHandoffPackagesDirectoryForProject(project.Model.ProjectFolderFullPath);
        }
    }
}
