using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Remove a user from a target language-specific project role (reviewer or translator).
	/// </summary>
	[DataContract]
	public class RemoveUserFromLinguistRoleParams
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		[DataMember]
		public Guid UserId { get; set; }
		/// <summary>
		/// Removed only for TargetLang; other languages keep their roles.
		/// </summary>
		[DataMember]
		public AssignmentRole AssignmentRole { get; set; }
		[DataMember]
		public string TargetLang { get; set; }
	}
}
