/*
 * Topic permission modes numbered 0 to 2; GrantOnly is 0 and so the default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	[DataContract]
	public enum TopicPermissionType
	{
		[EnumMember]
		GrantOnly = 0,
		[EnumMember]
		Inherited = 1,
		[EnumMember]
		Public = 2
	}
}
