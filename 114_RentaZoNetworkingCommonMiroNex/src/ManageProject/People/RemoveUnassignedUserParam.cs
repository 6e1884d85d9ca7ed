using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Remove an unassigned user from the given
	/// project (i.e. from the definition and job plan).
	/// </summary>
	[DataContract]
	public class RemoveUnassignedUserParam
	{
		[DataMember]
		public Guid ProjectId { get; set; }
		/// <summary>
		/// Only this user is removed; other users of the project are untouched.
		/// </summary>
		[DataMember]
		public Guid UserId { get; set; }
	}
}
