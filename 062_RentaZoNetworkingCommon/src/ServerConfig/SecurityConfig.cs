/*
 * Serializable account lockout settings; the three integers carry no units or range checks here,
 * and the reset flag is optional when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class SecurityConfig
    {
        public bool EnableAccountLockout;
        public int AccountLockoutThreshold;
        public int AccountLockoutDuration;
        public int ResetAccountLockoutAfter;
        [OptionalField]
        public bool EnableRequestingForgottenPasswordReset;
    }
}
