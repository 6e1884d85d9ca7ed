/*
 * Serializable kinds of import anomaly, with implicit values 0 to 12 in listed order. Most names
 * end in Error or Warning, but Other ends in neither. Inserting a member mid-list shifts the
 * numbers of all later members.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ImportAnomalyType
	{
		[EnumMember]
		DocumentGuidClashError,
		[EnumMember]
		LangMismatchError,
		[EnumMember]
		LangMismatchWarning,
		[EnumMember]
		OnlyLocalImportAllowedError,
		[EnumMember]
		ConfigChangedForRemoteImportWarning,
		[EnumMember]
		OnlyUpdateAllowedError,
		[EnumMember]
		ConfigAutopickIsAmbiguousWarning,
		[EnumMember]
		MinRequiredContentNotMetError,
		[EnumMember]
		MinRecommendedContentNotMetWarning,
		[EnumMember]
		DocumentIsPackageWarning,
		[EnumMember]
		ExamineError,
		[EnumMember]
		Other,
		[EnumMember]
		ServerDoesNotSupportDocFormatError
	}
}
