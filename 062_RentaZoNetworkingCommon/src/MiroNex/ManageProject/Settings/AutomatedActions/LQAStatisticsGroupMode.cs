/*
 * How LQA statistics are grouped; Categories is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum LQAStatisticsGroupMode
	{
		[EnumMember]
		Categories,
		[EnumMember]
		Severities,
		[EnumMember]
		FullDetails
	}
}
