/*
 * Immutable record of one modified project user: its Guid, ProjectRoles value, license permission
 * flag and auto-assignment role, all fixed by the constructor.
 */
using System;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// User change information for modified users.
	/// </summary>
	[DataContract]
	public class ProjectUserChangeInfo
	{
		/// <summary>
		/// Setters are private, yet DataContractSerializer still fills them when deserializing,
		/// without calling the constructor.
		/// </summary>
		[DataMember]
		public Guid UserId { get; private set; }
		[DataMember]
		public ProjectRoles ProjectRoles { get; private set; }
		[DataMember]
		public bool PermForLicense { get; private set; }
		/// <summary>
		/// Held as a raw ushort rather than an AssignmentRole, so callers pass and read the number
		/// unchanged.
		/// </summary>
		[DataMember]
		public ushort AutoAssignmentRole { get; private set; }
		public ProjectUserChangeInfo(Guid userId, ProjectRoles projectRoles, bool permForLicense, ushort autoAssignmentRole)
		{
			this.UserId = userId;
			this.ProjectRoles = projectRoles;
			this.PermForLicense = permForLicense;
			this.AutoAssignmentRole = autoAssignmentRole;
		}
	}
}
