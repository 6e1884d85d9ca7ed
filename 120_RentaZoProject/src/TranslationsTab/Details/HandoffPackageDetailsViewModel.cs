/*
 * View model that copies handoff-package details from either a local or a server package model
 * into flat properties for display; both constructors read the same fields in the same order, and
 * PackageDetailsViewModel picks which one runs from the model's runtime type.
 */
using System;

using RentaZo.Project.LogicAndData.Package;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Project.TranslationsTab.Details {
    internal class HandoffPackageDetailsViewModel : PackageDetailsViewModel.DetailsViewModel {
        public string PackageName { get; }

        /// <summary>
        /// These setters are plain auto-properties, so assigning them after construction raises no
        /// property-change notification.
        /// </summary>
        public DateTime DueDate { get; set; }

        public string AssignedTo { get; set; }

        public string ParentProjectName { get; set; }

        public string Description { get; set; }

        public string Subject { get; set; }

        public string Domain { get; set; }

        public string Client { get; set; }

        public string Project { get; set; }

        public int NumberOfDocuments { get; set; }

        public HandoffPackageDetailsViewModel(ProjectHandoffPackageDetails model) {
            PackageName = model.PackageName;
            DueDate = model.DueDate;
            AssignedTo = model.AssignedTo;
            // The model's MasterProjectName is exposed under the name ParentProjectName.
            ParentProjectName = model.MasterProjectName;
            Description = model.Description;

            Subject = model.Subject;
            Domain = model.Domain;
            Client = model.Client;
            Project = model.Project;

            NumberOfDocuments = model.NumberOfDocuments;
        }

        public HandoffPackageDetailsViewModel(ServerProjectHandoffPackageDetails model) {
            // The cast binds PackageName to the member declared on ServerProjectPackageDetails,
            // whatever the derived type declares under that name.
            PackageName = ((ServerProjectPackageDetails)model).PackageName;
            DueDate = model.DueDate;
            AssignedTo = model.AssignedTo;
            ParentProjectName = model.MasterProjectName;
            Description = model.Description;

            Subject = model.Subject;
            Domain = model.Domain;
            Client = model.Client;
            Project = model.Project;

            NumberOfDocuments = model.NumberOfDocuments;
        }
    }
}
