using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Params to set project roles to a collection of users on a project level.
	/// </summary>
	[DataContract]
	public class SetUsersOfProjectRole
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		/// <summary>
		/// The role applied to every user in Users.
		/// </summary>
		[DataMember]
		public ProjectRoles ProjectRole { get; set; }
		[DataMember]
		public Guid[] Users { get; set; }
	}
}
