/*
 * Which target segments XTranslate takes as source; ProofreadOnly is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum XTranslateSourceFilter
	{
		[EnumMember]
		ProofreadOnly,
		[EnumMember]
		ProofreadOrConfirmed,
		[EnumMember]
		AllTarget
	}
}
