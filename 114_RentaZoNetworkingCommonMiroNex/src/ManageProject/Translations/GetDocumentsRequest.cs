/*
 * Request that names a single project by its GUID, which is the only data it carries.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class GetDocumentsRequest {

		[DataMember]
		public Guid ProjectGuid { get; private set; }

		public GetDocumentsRequest(Guid projectGuid) {
			this.ProjectGuid = projectGuid;
		}
	}
}
