using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Set the permission for license of a user in a project.
	/// </summary>
	[DataContract]
	public class SetPermissionForLicenseParams
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		[DataMember]
		public Guid UserId { get; set; }
		/// <summary>
		/// New value for the user's license permission in this project.
		/// </summary>
		[DataMember]
		public bool PermForLicense { get; set; }
	}
}
