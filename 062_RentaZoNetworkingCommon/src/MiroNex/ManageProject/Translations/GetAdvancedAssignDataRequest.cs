/*
 * Carries a project Guid and document-or-division identifiers as a serializable request whose
 * fields are set only here.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {
	[DataContract]
	public class GetAdvancedAssignDataRequest {
		[DataMember]
		public readonly Guid ProjectGuid;
		[DataMember]
		public readonly DocumentOrDivisionId[] DocumentOrDivisionIds;

		public GetAdvancedAssignDataRequest(Guid projectGuid, DocumentOrDivisionId[] documentOrDivisionIds) {
			ProjectGuid = projectGuid;
			// The array is kept as passed, unchecked and uncopied.
			DocumentOrDivisionIds = documentOrDivisionIds;
		}
	}
}
