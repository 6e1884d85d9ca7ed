/*
 * Names a project and the document ids to delete from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	public class DeleteDocumentsRequest
	{
		[DataMember]
		public Guid ProjectId { get; private set; }

		[DataMember]
		public Guid[] DocumentIds { get; private set; }

		public DeleteDocumentsRequest(Guid projectId, IEnumerable<Guid> ids)
		{
			ProjectId = projectId;
			// ToArray copies the ids once; duplicates stay, and a null sequence throws.
			DocumentIds = ids.ToArray();
		}
	}
}
