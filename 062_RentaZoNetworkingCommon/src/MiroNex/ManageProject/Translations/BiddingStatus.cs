/*
 * Explicit values 0 to 4 plus NotApplicable at 255; NotStarted, at zero, is the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	using System.Runtime.Serialization;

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
		NotApplicable = 255,
	}
}
