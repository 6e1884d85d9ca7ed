/*
 * Derives anonymized tracking IDs through HashHelper. The primary ID comes from the Windows
 * account domain SID, and the secondary ID from MachineName plus a user name. The static
 * constructor fixes MachineName once: it uses the SID with its last four characters removed, or
 * the environment's machine name when no SID is available.
 */
using Bridarix.Telemetry.Utils;
using System.Security.Principal;

namespace RentaZo.Common.Telemetry
{
    public abstract class TrackingIDHelper
    {
        public static readonly string MachineName;
        static TrackingIDHelper()
        {
            var sidString = getAccountDomainSid();
            if (sidString != null)
            {
                string s = sidString.ToString();
                // Drops the last four characters, so "S-1-5-21-100-200-300" becomes
                // "S-1-5-21-100-200". A string shorter than four characters would throw in the
                // static constructor.
                MachineName = s.Substring(0, s.Length - 4);
            }
            else
            {
                MachineName = System.Environment.MachineName;
            }
        }

        /// <summary>
        /// The account's domain SID, null where there is none: a runtime without Windows accounts (Mono) has no SID to give.
        /// </summary>
        private static string getAccountDomainSid()
        {
            try { return WindowsIdentity.GetCurrent()?.User?.AccountDomainSid?.Value; }
            catch (System.NotImplementedException) { return null; }
        }

        public static string GetAnonimizedTrackingIDHash(string input)
        {
            return HashHelper.ComputeHash(input);
        }

        public static bool TryGetPrimaryTrackingIDBasedOnWindowsSID(out string primaryTrackingId)
        {
            var sidString = getAccountDomainSid();
            if (sidString != null)
            {
                // The primary ID hashes the full SID, not the shortened MachineName form.
                primaryTrackingId = GetAnonimizedTrackingIDHash(sidString);
                return true;
            }

            primaryTrackingId = null;
            return false;
        }

        public static string GenerateSecondaryTrackingIdForUser(string userName)
        {
            // The two strings are joined with no separator, so "PC1" and "ann" hash "PC1ann".
            return GetAnonimizedTrackingIDHash(MachineName + userName);
        }
    }
}
