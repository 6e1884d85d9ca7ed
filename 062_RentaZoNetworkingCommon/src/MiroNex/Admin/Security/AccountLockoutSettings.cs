/*
 * Read-only lockout settings: an enabled flag and three integers for the threshold, the lockout
 * duration and when the lockout count resets.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
  [DataContract]
	public class AccountLockoutSettings
	{
		[DataMember]
		public readonly bool AccountLockoutEnabled;
		[DataMember]
		public readonly int AccountLockoutTreshold;
		[DataMember]
		public readonly int AccountLockoutDuration;
		[DataMember]
		public readonly int ResetAccountLockoutAfter;

		/// <summary>
		/// All four values are stored as given; the integers carry no unit, and no range or
		/// consistency check runs, so they are kept even when the enabled flag is false.
		/// </summary>
		public AccountLockoutSettings(bool accountLockoutEnabled, int accountLockoutTreshold, int accountLockoutDuration, int resetAccountLockoutAfter)
		{
			AccountLockoutEnabled = accountLockoutEnabled;
			AccountLockoutTreshold = accountLockoutTreshold;
			AccountLockoutDuration = accountLockoutDuration;
			ResetAccountLockoutAfter = resetAccountLockoutAfter;
		}
	}
}
