/*
 * Export format for a TB; CSV is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum TBExportMode
	{
		[EnumMember]
		CSV,
		[EnumMember]
		MultiTermXML,
		[EnumMember]
		XLSX
	}
}
