/*
 * Bilingual import format with explicit values 0 to 4; No is the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum BilingualFormats
	{
		[EnumMember]
		No = 0,
		[EnumMember]
		XLIFF = 1,
		[EnumMember]
		TableRTF = 2,
		[EnumMember]
		BilingRTF = 3,
		[EnumMember]
		LegacyMbd = 4
	}
}
