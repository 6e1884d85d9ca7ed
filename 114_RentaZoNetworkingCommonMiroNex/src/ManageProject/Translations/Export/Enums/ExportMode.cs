/*
 * Data contract enum of document export formats: Normal at 0, the default, MQXliff, PlainXliff and
 * TwoColumnRtf.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export.Enums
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
		TwoColumnRtf = 3,
	}
}
