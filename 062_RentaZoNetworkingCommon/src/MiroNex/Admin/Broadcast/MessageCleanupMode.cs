/*
 * Cleanup choices for broadcast messages; numbering is implicit after Immediately (AfterDays 1,
 * Never 2).
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[DataContract]
	public enum MessageCleanupMode
	{
		[EnumMember]
		Immediately = 0,

		[EnumMember]
		AfterDays,

		[EnumMember]
		Never
	}
}
