/*
 * Which match states get confirmed and locked; None is value 0, so an unset field selects nothing.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum StateToConfirmAndLock
	{
		[EnumMember]
		None,
		[EnumMember]
		ExactMatch,
		[EnumMember]
		ExactMatchWithContext,
		[EnumMember]
		ExactMatchWithIceSpiceContext
	}
}
