/*
 * Requests one deadline for a single role across the listed documents or divisions of a project.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	public class DeadlineChangeRequest
	{
		[DataMember]
		public Guid ProjectId { get; private set; }

		[DataMember]
		public DocumentOrDivisionId[] DocumentOrDivisionIds { get; private set; }

		[DataMember]
		public AssignmentRole Role { get; private set; }

		[DataMember]
		public DateTime Deadline { get; private set; }

		public DeadlineChangeRequest(
			Guid projectId,
			DocumentOrDivisionId[] documentOrDivisionIds,
			AssignmentRole role,
			DateTime deadline)
		{
			ProjectId = projectId;
			// The array is kept by reference with no null or empty check, so caller edits after
			// construction show in the request.
			DocumentOrDivisionIds = documentOrDivisionIds;
			Role = role;
			Deadline = deadline;
		}
	}
}
