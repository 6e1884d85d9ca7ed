/*
 * Combines a security logging level, the account lockout settings and a password reset request
 * flag into one read-only serializable record.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Security.Enum;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    [DataContract]
    public class SecurityLoggingConfiguration
    {
        [DataMember]
        public LoggingLevel LoggingLevel { get; private set; }
        
        [DataMember]
        public AccountLockoutSettings AccountLockoutSettings { get; private set; }
        
        [DataMember]
        public bool RequestPasswordReset { get; private set; }

        /// <summary>
        /// The lockout settings object is kept by reference with no null check, so a null argument
        /// is stored as null.
        /// </summary>
        public SecurityLoggingConfiguration(LoggingLevel loggingLevel, AccountLockoutSettings accountLockoutSettings, bool requestPasswordReset)
        {
            LoggingLevel = loggingLevel;
            AccountLockoutSettings = accountLockoutSettings;
            RequestPasswordReset = requestPasswordReset;
        }
    }
}
