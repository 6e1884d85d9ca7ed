/*
 * Selects the distance measure; Levenshtein is listed first, so it is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum DistanceMeasurementMode
	{
		[EnumMember]
		Levenshtein,
		[EnumMember]
		Fuzzy,
	}
}
