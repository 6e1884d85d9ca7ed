/*
 * Extends the base package details with the package's original GUID, project name, task, an
 * optional deadline that is null when unset, who assigned it and to whom, the customer, a comment
 * and a file count.
 */
using System;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Networking.Common.ServerProject.Package
{
	[Serializable]
	public class ServerProjectSDLPackageDetails : ServerProjectPackageDetails
	{
        public Guid OriginalPackageGuid { get; set; }

		public string ProjectName { get; set; }

		public string Task { get; set; }

		public DateTime? Deadline { get; set; }

		public string AssignedBy { get; set; }

		public string AssignedTo { get; set; }

		public string Customer { get; set; }

		public string Comment { get; set; }

		public int FileCount { get; set; }
    }
}
