/*
 * Immutable view model that copies SDL package details from a local or server model; both
 * constructors fill the same get-only properties, so values are fixed once built.
 */
using System;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Project.TranslationsTab.Details {
    internal class SDLPackageDetailsViewModel : PackageDetailsViewModel.DetailsViewModel {
        public string PackageName { get; }

        public string ProjectName { get; }

        public string Task { get; }

        /// <summary>
        /// Nullable because the model's deadline may be absent.
        /// </summary>
        public DateTime? Deadline { get; }

        public string AssignedBy { get; }

        public string AssignedTo { get; }

        public string Customer { get; }

        public string Comment { get; }

        public int FileCount { get; }

        public SDLPackageDetailsViewModel(ProjectSDLPackageDetails model) {
            PackageName = model.PackageName;
            ProjectName = model.ProjectName;
            Task = model.Task;
            // A null deadline stays null; otherwise DateTime.ToLocalTime converts it, treating a
            // value of unspecified kind as UTC.
            Deadline = model.Deadline?.ToLocalTime();
            AssignedBy = model.AssignedBy;
            AssignedTo = model.AssignedTo;
            Customer = model.Customer;
            Comment = model.Comment;
            FileCount = model.FileCount;
        }

        public SDLPackageDetailsViewModel(ServerProjectSDLPackageDetails model) {
            // The cast binds PackageName to the member declared on ServerProjectPackageDetails, as
            // in the handoff view model.
            PackageName = ((ServerProjectPackageDetails)model).PackageName;
            ProjectName = model.ProjectName;
            Task = model.Task;
            Deadline = model.Deadline?.ToLocalTime();
            AssignedBy = model.AssignedBy;
            AssignedTo = model.AssignedTo;
            Customer = model.Customer;
            Comment = model.Comment;
            FileCount = model.FileCount;
        }
    }
}
