/*
 * How project members are auto-assigned; DistributeEvenly is 0 and the default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public enum ProjectMemberAutoAssignMode
	{
		[EnumMember]
		DistributeEvenly,
		[EnumMember]
		FirstAccept,
		[EnumMember]
		GroupSourcing,
	}
}
