/*
 * Unit a report counts in; Segments is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ReportCalculationMode
	{
		[EnumMember]
		Segments,
		[EnumMember]
		Words,
		[EnumMember]
		Characters
	}
}
