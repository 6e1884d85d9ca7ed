/*
 * Output format for LQA statistics; Html is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum LQAStatisticsExportMode
	{
		[EnumMember]
		Html,
		[EnumMember]
		CSV,
	}
}
