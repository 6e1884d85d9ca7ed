using Bridarix.Telemetry.Utils;
using System.Security.Principal;

namespace RentaZo.Common.Telemetry
{
    /// <summary>
    /// Builds anonymized tracking ids from the Windows account SID, falling back to the machine
    /// name.
    /// </summary>
    public abstract class TrackingIDHelper
    {
        public static readonly string MachineName;
        static TrackingIDHelper()
        {
            var sidString = WindowsIdentity.GetCurrent()?.User?.AccountDomainSid?.Value;
            if (sidString != null)
            {
                string s = sidString.ToString();
                // Drops the last four characters of the domain SID; a SID shorter than four
                // characters would throw here in the static constructor.
                MachineName = s.Substring(0, s.Length - 4);
            }
            else
            {
                MachineName = System.Environment.MachineName;
            }
        }

        /// <summary>
        /// Raw ids are always hashed before use, so no SID or user name is sent as plain text.
        /// </summary>
        public static string GetAnonimizedTrackingIDHash(string input)
        {
            return HashHelper.ComputeHash(input);
        }

        public static bool TryGetPrimaryTrackingIDBasedOnWindowsSID(out string primaryTrackingId)
        {
            var sidString = WindowsIdentity.GetCurrent()?.User?.AccountDomainSid?.Value;
            if (sidString != null)
            {
                primaryTrackingId = GetAnonimizedTrackingIDHash(sidString);
                return true;
            }

            primaryTrackingId = null;
            return false;
        }

        /// <summary>
        /// Hashes the machine value and user name concatenated, so the same user on another machine
        /// gets a different id.
        /// </summary>
        public static string GenerateSecondaryTrackingIdForUser(string userName)
        {
            return GetAnonimizedTrackingIDHash(MachineName + userName);
        }
    }
}
