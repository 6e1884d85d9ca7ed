using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate.Enums
{
	/// <summary>
	/// Zero selects RentaZo, matching WordCountMode.
	/// </summary>
	[DataContract]
	public enum StatisticsAlgorithm
	{
		[EnumMember]
		RentaZo = 0,
		[EnumMember]
		Trados = 1
	}
}
