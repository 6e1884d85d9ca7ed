/*
 * Topic access levels for the data contract: NoAccess 0, Guest 1, Update 2, Admin 1000.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	[DataContract]
	public enum DiscussionTopicPermission
	{
		[EnumMember]
		NoAccess = 0,
		[EnumMember]
		Guest = 1,
		[EnumMember]
		Update = 2,
		[EnumMember]
		Admin = 1000
	}
}
