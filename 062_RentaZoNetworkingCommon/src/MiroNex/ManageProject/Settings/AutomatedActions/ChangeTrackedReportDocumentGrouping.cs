/*
 * Selects how change-tracked report output is split into files; SeparateFilesPerRewiver is value 0
 * and so the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ChangeTrackedReportDocumentGrouping
	{
		[EnumMember]
		SeparateFilesPerRewiver,
		[EnumMember]
		SeparateFilesPerTranslator,
		[EnumMember]
		OneFilePerLanguage,
		[EnumMember]
		OneFileForAll
	}
}
