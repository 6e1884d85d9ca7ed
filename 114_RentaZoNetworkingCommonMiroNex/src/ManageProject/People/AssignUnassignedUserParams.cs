/*
 * Request body for assigning a not-yet-assigned user to a project: it names the project and user,
 * lists language-role pairs and carries two flags for project-level roles.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Assignments for an unassigned user (non-MQSE projects).
	/// </summary>
	[DataContract]
	public class AssignUnassignedUserParams
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		[DataMember]
		public Guid UserId { get; set; }
		[DataMember]
		public string UserName { get; set; }
		/// <summary>
		/// Each entry pairs one language with one AssignmentRole, so several languages and roles
		/// travel in a single request.
		/// </summary>
		[DataMember]
		public LangAndRole[] LangsAndRoles { get; set; }
		[DataMember]
		public bool SetAsPM { get; set; }
		[DataMember]
		public bool SetAsTerminologist { get; set; }
	}
}
