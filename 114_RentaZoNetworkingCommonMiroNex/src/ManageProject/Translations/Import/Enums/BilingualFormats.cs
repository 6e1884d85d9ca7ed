using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums
{
	/// <summary>
	/// Represents the BilingualFormats values of ImportParams
	/// </summary>
	[DataContract]
	public enum BilingualFormats
	{
		/// <summary>
		/// No is zero, so an unset format means a non-bilingual import.
		/// </summary>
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
