/*
 * Chooses which two text versions an edit distance compares; implicit values run 0 to 4 in listed
 * order.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum EditDistanceVersion
	{
		[EnumMember]
		InsertedMatchesVSCurrentText,
		[EnumMember]
		TranslatorVSReviewer1,
		[EnumMember]
		TranslatorVSReviewer2,
		[EnumMember]
		Reviewer1VSReviewer2,
		[EnumMember]
		LastdeliveryVSCurrentText,
	}
}
