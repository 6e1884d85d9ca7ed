/*
 * Serializable choice between confirmed state and three match kinds, numbered 0 to 3; Confirmed is
 * the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ChangeCriteria
	{
		[EnumMember]
		Confirmed = 0,
		[EnumMember]
		InContextMatch = 1,
		[EnumMember]
		UnambiguousOutOfContextMatch = 2,
		[EnumMember]
		OutOfContextMatch = 3,
	}
}
