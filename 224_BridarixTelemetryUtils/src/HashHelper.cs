/*
 * Turns strings and GUIDs into Base64-encoded SHA-256 digests of their UTF-8 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Bridarix.Telemetry.Utils
{
    public static class HashHelper
    {
        public static string ComputeHash(string input)
        {
            using (var sha256 = SHA256.Create())
            {
                // The result is always 44 characters, because the 32 digest bytes are
                // Base64-encoded.
                return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(input)));
            }
        }

        public static string ComputeHash(Guid guid, bool allowEmpty = false)
        {
            // An empty GUID yields "unknown" instead of a digest unless allowEmpty is true.
            if (!allowEmpty && guid == Guid.Empty)
                return "unknown";
            return ComputeHash(guid.ToString());
        }
    }
}
