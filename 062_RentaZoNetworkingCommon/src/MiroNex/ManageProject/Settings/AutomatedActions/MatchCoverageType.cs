/*
 * Explicit values are 100, 200 and 300; no member is zero, so an unset field matches no named
 * value.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum MatchCoverageType
	{
		[EnumMember]
		FullSingleHit = 100,
		[EnumMember]
		FullMultipleHits = 200,
		[EnumMember]
		NotFull = 300
	}
}
