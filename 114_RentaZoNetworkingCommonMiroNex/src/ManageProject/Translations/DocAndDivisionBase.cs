/*
 * Holds the fields documents and divisions share: an id, one role assignment each for Tr, R1 and
 * R2, the current workflow status, the offered statuses, and progress.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	/// <summary>
	/// Abstract, so only subclasses such as DivisionInfo are created.
	/// </summary>
	[DataContract]
	public abstract class DocAndDivisionBase
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public RoleAssignment TrAssignment { get; set; }

		[DataMember]
		public RoleAssignment R1Assignment { get; set; }
		
		[DataMember]
		public RoleAssignment R2Assignment { get; set; }
		
		[DataMember]
		public WorkflowStatus WorkflowStatus { get; set; }

		[DataMember]
		public WorkflowStatus[] AvailableWorkflowStatuses { get; set; }

		[DataMember]
		public DocumentProgressInfo Progress { get; set; }
	}
}
