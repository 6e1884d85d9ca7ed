/*
 * Computes two static header values once, in the static constructor. The user agent tells the
 * desktop client from a server by process name. The instance id is a Base64 SHA-256 hash of a
 * Windows identity plus a fixed salt. Both values fall back to "unknown" if anything throws.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace RentaZo.DeepLV2MT
{
    internal class EnvironmentInfoProvider
    {
        public static string UserAgent { get; private set; }
        public static string InstanceId { get; private set; }
        private const string salt = "SALT_PLACEHOLDER";
        private const string userAgentMQ = "rentaZo";
        private const string userAgentMQS = "rentaZo server";

        static EnvironmentInfoProvider()
        {
            UserAgent = getUserAgent();
            // The server flag depends on getUserAgent having run first; an "unknown" user agent
            // counts as not a server.
            InstanceId = getInstanceId(UserAgent == userAgentMQS);
        }

        private static string getUserAgent()
        {
            try
            {                
                string processName = Process.GetCurrentProcess().ProcessName;
                // Only the process named RentaZo counts as the desktop client; any other process
                // is reported as the server.
                return processName.Equals("RentaZo", StringComparison.InvariantCultureIgnoreCase) ? userAgentMQ : userAgentMQS;
            }
            catch
            {
                return "unknown";
            }
        }

        private static string getInstanceId(bool isServer)
        {
            try
            {
                string instanceId = null;
                // Environment.UserName in Full Trust mode = "SYSTEM". WindowsIdentity.GetCurrent().Name in Full Trust mode = None.
                var windowsIdentitySid = isServer ? WindowsIdentity.GetCurrent()?.User?.AccountDomainSid?.Value : WindowsIdentity.GetCurrent()?.User?.Value;
                instanceId = windowsIdentitySid ?? Environment.MachineName;
                instanceId += salt;

                // Calculate the SHA256 hash
                using (SHA256 sha256 = SHA256.Create())
                {
                    byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(instanceId));
                    return Convert.ToBase64String(hashBytes);
                }
            }
            catch
            {
                return "unknown";
            }
        }
    }
}
