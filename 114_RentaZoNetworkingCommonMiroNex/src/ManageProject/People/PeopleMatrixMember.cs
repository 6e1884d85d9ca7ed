/*
 * Serialized entry of a language's people list, naming a user or a subvendor group by Id and Name
 * together with its AssignmentRole.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// A project user or a subvendor group.
	/// </summary>
	[DataContract]
	public class PeopleMatrixMember
	{
		[DataMember]
		public Guid Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// When true, Id and Name belong to a group, not a single user.
		/// </summary>
		[DataMember]
		public bool IsSubvendorGroup { get; set; }
		[DataMember]
		public AssignmentRole AssignmentRole { get; set; }
	}
}
