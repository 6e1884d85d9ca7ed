/*
 * Data contract enum of import anomalies, numbered from 0 to 12 without gaps. Every name except
 * Other ends in Error or Warning, and that suffix is the only severity mark the enum carries.
 * DocumentGuidClashError at 0 is what an unset field holds.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums
{
	[DataContract]
	public enum ImportAnomalyType
	{
		[EnumMember]
		DocumentGuidClashError = 0,

		[EnumMember]
		LangMismatchError = 1,

		[EnumMember]
		LangMismatchWarning = 2,

		[EnumMember]
		OnlyLocalImportAllowedError = 3,

		[EnumMember]
		ConfigChangedForRemoteImportWarning = 4,

		[EnumMember]
		OnlyUpdateAllowedError = 5,

		[EnumMember]
		ConfigAutopickIsAmbiguousWarning = 6,

		[EnumMember]
		MinRequiredContentNotMetError = 7,

		[EnumMember]
		MinRecommendedContentNotMetWarning = 8,

		[EnumMember]
		DocumentIsPackageWarning = 9,

		[EnumMember]
		ExamineError = 10,

		[EnumMember]
		Other = 11,

		[EnumMember]
		ServerDoesNotSupportDocFormatError = 12,
	}
}
