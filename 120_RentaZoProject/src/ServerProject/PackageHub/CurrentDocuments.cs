/*
 * Tracks package content documents by Guid, alongside two Guid sets that mark documents as
 * assigned or already delivered. Clone copies the dictionary and both sets into new collections,
 * so adding or removing entries on either copy leaves the other unchanged.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub {
	public class CurrentDocuments {
		public readonly Dictionary<System.Guid, ServerPackageContentDocument> Documents;
		public readonly HashSet<System.Guid> AssignedDocuments;
		public readonly HashSet<System.Guid> AlreadyDeliveredDocuments;

		public CurrentDocuments() {
			this.Documents = new Dictionary<System.Guid, ServerPackageContentDocument>();
			this.AssignedDocuments = new HashSet<System.Guid>();
			this.AlreadyDeliveredDocuments = new HashSet<System.Guid>();
		}

		/// <summary>
		/// Stores the given collections without copying them; only Clone calls it, passing in
		/// freshly copied collections.
		/// </summary>
		private CurrentDocuments(Dictionary<System.Guid, ServerPackageContentDocument> documents, HashSet<System.Guid> assignedDocuments, HashSet<System.Guid> alreadyDeliveredDocuments) {
			this.Documents = documents;
			this.AssignedDocuments = assignedDocuments;
			this.AlreadyDeliveredDocuments = alreadyDeliveredDocuments;
		}

		public CurrentDocuments Clone() =>
			new CurrentDocuments(
				new Dictionary<System.Guid, ServerPackageContentDocument>(this.Documents),
				new HashSet<System.Guid>(this.AssignedDocuments),
				new HashSet<System.Guid>(this.AlreadyDeliveredDocuments));
	}
}
