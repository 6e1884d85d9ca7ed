using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
	/// <summary>
	/// Represents the state to confirm and lock for Confirm and Lock command
	/// </summary>
	[DataContract]
	public enum StateToConfirmAndLock
	{
		/// <summary>
		/// Zero is None, so by default no state is confirmed and locked.
		/// </summary>
		[EnumMember]
		None = 0,
		[EnumMember]
		ExactMatch = 1,
		[EnumMember]
		ExactMatchWithContext = 2,
		[EnumMember]
		ExactMatchWithIceSpiceContext = 3,
	}
}
