/*
 * Statuses numbered 0 to 2; Open is 0, so an unset status reads as Open.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	/// <summary>
	/// Topic statuses.
	/// </summary>
	[DataContract]
	public enum TopicStatus
	{
		[EnumMember]
		Open			= 0,
		[EnumMember]
		Resolved		= 1,
		[EnumMember]
		Closed			= 2,
	}
}
