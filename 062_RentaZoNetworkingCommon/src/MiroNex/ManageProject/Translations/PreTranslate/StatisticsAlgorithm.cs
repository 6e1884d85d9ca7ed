/*
 * Word count algorithm choice with explicit values 0 and 1; the first is the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum StatisticsAlgorithm
	{
		[EnumMember]
		RentaZo = 0,
		[EnumMember]
		Trados = 1
	}
}
