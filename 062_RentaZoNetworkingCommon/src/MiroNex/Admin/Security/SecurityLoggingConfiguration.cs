/*
 * Groups a logging level, the account lockout settings and a password-reset request flag into one
 * read-only object; the nested AccountLockoutSettings is kept by reference and may be null, since
 * the constructor does not check it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
  [DataContract]
	public class SecurityLoggingConfiguration
	{
		[DataMember]
		public readonly LoggingLevel LoggingLevel;
		[DataMember]
		public readonly AccountLockoutSettings AccountLockoutSettings;
		[DataMember]
		public readonly bool RequestPasswordReset;
		
		public SecurityLoggingConfiguration(LoggingLevel loggingLevel, AccountLockoutSettings accountLockoutSettings, bool requestPasswordReset)
		{
			LoggingLevel = loggingLevel;
			AccountLockoutSettings = accountLockoutSettings;
			RequestPasswordReset = requestPasswordReset;
		}
	}
}
