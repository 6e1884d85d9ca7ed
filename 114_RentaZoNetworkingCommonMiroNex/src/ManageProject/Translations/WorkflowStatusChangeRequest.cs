/*
 * Asks to set one workflow status on a set of documents or divisions within one project.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class WorkflowStatusChangeRequest {

		[DataMember]
		public Guid ProjectId { get; private set; }

		[DataMember]
		public DocumentOrDivisionId[] DocumentOrDivisionIds { get; private set; }

		[DataMember]
		public WorkflowStatus WorkflowStatus { get; private set; }

		public WorkflowStatusChangeRequest(Guid projectId, System.Collections.Generic.IEnumerable<DocumentOrDivisionId> documentOrDivisionIds, WorkflowStatus workflowStatus) {
			this.ProjectId = projectId;
			// ToArray copies the sequence, so later changes to the caller's collection do not
			// affect the request; a null sequence throws ArgumentNullException.
			this.DocumentOrDivisionIds = documentOrDivisionIds.ToArray();
			this.WorkflowStatus = workflowStatus;
		}
	}
}
