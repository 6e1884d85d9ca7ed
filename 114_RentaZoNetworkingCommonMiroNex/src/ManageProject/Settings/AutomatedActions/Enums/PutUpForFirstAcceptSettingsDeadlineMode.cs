using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
	/// <summary>
	/// Represenst the possible modes deadline mode values for putup for first accept command
	/// </summary>
	[DataContract]
	public enum PutUpForFirstAcceptSettingsDeadlineMode
	{
		/// <summary>
		/// Selects whether the deadline amount counts hours or days.
		/// </summary>
		[EnumMember]
		Hours = 0,
		[EnumMember]
		Days = 1,
	}
}
