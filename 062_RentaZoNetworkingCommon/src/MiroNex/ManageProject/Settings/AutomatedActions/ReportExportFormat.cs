/*
 * Report file format; Csv is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ReportExportFormat
	{
		[EnumMember]
		Csv,
		[EnumMember]
		Html
	}
}
