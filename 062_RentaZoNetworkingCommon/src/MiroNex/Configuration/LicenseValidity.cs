/*
 * Reports two license grace period flags, active and expired, each stored as given; nothing here
 * stops both being true at once.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
	[DataContract]
	public class LicenseValidity
	{
		[DataMember]
		public readonly bool GracePeriodIsActive;

		[DataMember]
		public readonly bool GracePeriodExpired;		

		public LicenseValidity(bool gracePeriodIsActive, bool gracePeriodExpired)
		{
			GracePeriodIsActive = gracePeriodIsActive;
			GracePeriodExpired = gracePeriodExpired;
		}
	}
}
