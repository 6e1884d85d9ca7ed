/*
 * Export output kind with explicit values 0 to 3; Normal is the zero default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
	[DataContract]
	public enum ExportMode
	{
		[EnumMember]
		Normal = 0,
		[EnumMember]
		MQXliff = 1,
		[EnumMember]
		PlainXliff = 2,
		[EnumMember]
		TwoColumnRtf = 3
	}
}
