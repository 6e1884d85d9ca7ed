using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {
	[DataContract]
	public class DocAssignmentChangeRequest {

		[DataMember]
		public DocumentOrDivisionId[] DocumentOrDivisionIds { get; private set; }

		[DataMember]
		public RoleAssignmentChange[] RoleAssignmentChanges { get; private set; }

		public DocAssignmentChangeRequest(IEnumerable<DocumentOrDivisionId> documentOrDivisionIds, IEnumerable<RoleAssignmentChange> roleAssignmentChanges) {
			// Both sequences are copied into arrays at construction, so later changes to the
			// caller's collections do not affect the request; a null argument throws.
			this.DocumentOrDivisionIds = documentOrDivisionIds.ToArray();
			this.RoleAssignmentChanges = roleAssignmentChanges.ToArray();
		}
	}
}
