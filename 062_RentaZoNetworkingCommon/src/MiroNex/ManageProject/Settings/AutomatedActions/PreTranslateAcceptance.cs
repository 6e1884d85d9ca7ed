/*
 * Match level accepted when pre-translating; ExactMatchWithContext is last (3), so ExactMatch is
 * the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum PreTranslateAcceptance
	{
		[EnumMember]
		ExactMatch,
		[EnumMember]
		GoodMatch,
		[EnumMember]
		AnyMatch,
		[EnumMember]
		ExactMatchWithContext
	}
}
