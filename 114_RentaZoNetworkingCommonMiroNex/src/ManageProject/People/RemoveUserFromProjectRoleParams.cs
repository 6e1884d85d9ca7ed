using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Remove a user from a project-level role (project manager, terminologist, general visibility)
	/// </summary>
	[DataContract]
	public class RemoveUserFromProjectRoleParams
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		[DataMember]
		public Guid UserId { get; set; }
		/// <summary>
		/// The project-level role to take away from the user.
		/// </summary>
		[DataMember]
		public ProjectRoles ProjectRole { get; set; }
	}
}
