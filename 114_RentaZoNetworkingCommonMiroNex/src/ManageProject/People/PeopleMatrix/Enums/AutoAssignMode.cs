/*
 * Ways to auto-assign, numbered 0 to 2; DistributeEvenly is 0, so an unset mode means even
 * distribution.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix.Enums
{
	/// <summary>
	/// Auto-assign mode.
	/// </summary>
	[DataContract]
	public enum AutoAssignMode
	{
		[EnumMember]
		DistributeEvenly = 0,
		[EnumMember]
		FirstAccept = 1,
		[EnumMember]
		GroupSourcing = 2,
	}
}
