/*
 * Groups the account lockout settings: an enabled flag, a threshold, a duration and a reset
 * interval, all read-only outside the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    [DataContract]
    public class AccountLockoutSettings
    {
        [DataMember]
        public bool AccountLockoutEnabled { get; private set; }
        
        [DataMember]
        public int AccountLockoutTreshold { get; private set; }

        [DataMember]
        public int AccountLockoutDuration { get; private set; }
        
        [DataMember]
        public int ResetAccountLockoutAfter { get; private set; }

        /// <summary>
        /// Stores the three numbers as given even when lockout is disabled, and enforces no units
        /// or ranges. The serialized threshold name follows the property's spelling,
        /// AccountLockoutTreshold.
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
