/*
 * Bundles one project id with its document-level assignment change requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	public class AssignmentChangeRequest
	{
		[DataMember]
		public Guid ProjectId { get; private set; }

		[DataMember]
		public DocAssignmentChangeRequest[] DocAssignmentChanges { get; private set; }

		public AssignmentChangeRequest(Guid projectId, IEnumerable<DocAssignmentChangeRequest> docAssignmentChanges)
		{
			ProjectId = projectId;
			// ToArray copies the sequence once, so later edits to the source are not seen; a null
			// sequence throws ArgumentNullException.
			DocAssignmentChanges = docAssignmentChanges.ToArray();
		}
	}
}
