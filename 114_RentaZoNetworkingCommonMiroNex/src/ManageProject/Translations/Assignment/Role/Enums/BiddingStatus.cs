/*
 * Data contract enum of bidding progress, with values 0 to 4 in order and NotApplicable set apart
 * at 0xff (255); NotStarted is the default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role.Enums
{
	[DataContract]
	public enum BiddingStatus
	{
		[EnumMember]
		NotStarted = 0,

		[EnumMember]
		Pending = 1,

		[EnumMember]
		DocTaken = 2,

		[EnumMember]
		Failed = 3,

		[EnumMember]
		TimedOut = 4,

		[EnumMember]
		NotApplicable = 0xff
	}
}
