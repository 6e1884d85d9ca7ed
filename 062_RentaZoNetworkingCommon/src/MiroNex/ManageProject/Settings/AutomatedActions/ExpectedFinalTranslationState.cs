/*
 * Serializable final translation state setting; NoChange is value 0 and so the default of an unset
 * field.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ExpectedFinalTranslationState
	{
		[EnumMember]
		NoChange,
		[EnumMember]
		Confirmed,
		[EnumMember]
		Proofread,
		[EnumMember]
		Pretranslated,
		[EnumMember]
		CopyFromSourceVersion,
		[EnumMember]
		Reviewer1Confirmed
	}
}
