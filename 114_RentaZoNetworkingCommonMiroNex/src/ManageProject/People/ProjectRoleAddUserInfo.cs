using System;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Project role info to add users to.
	/// </summary>
	[DataContract]
	public class ProjectRoleAddUserInfo
	{
		[DataMember]
		public Guid UserId { get; set; }
		/// <summary>
		/// Role granted to UserId.
		/// </summary>
		[DataMember]
		public ProjectRoles ProjectRole { get; set; }
	}
}
