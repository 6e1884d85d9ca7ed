/*
 * Two string extensions turn text into fixed-size identifiers: a 64-bit value from a SHA-256
 * digest, and a GUID string from a CRC128 checksum.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RentaZo.FenneVia.Core.Extensions
{
    public static class StringExtension
    {
        public static long GetInt64HashCode(this string str)
        {
            long hashCode = 0;
            // Null or empty input returns 0 without hashing.
            if (!string.IsNullOrEmpty(str))
            {
                var bytes = Encoding.Unicode.GetBytes(str);
                byte[] result;
                using (var hash = new SHA256CryptoServiceProvider())
                {
                    result = hash.ComputeHash(bytes);
                }
                // The 32-byte digest is folded by XOR of the 8-byte words at offsets 0, 8 and 24.
                var hashCode1 = BitConverter.ToInt64(result, 0);
                var hashCode2 = BitConverter.ToInt64(result, 8);
                var hashCode3 = BitConverter.ToInt64(result, 24);
                hashCode = hashCode1 ^ hashCode2 ^ hashCode3;
            }

            return hashCode;
        }

        public static string GetGuid(this string str)
        {
            var crc = new CRC128();
            crc.Append(Encoding.UTF8.GetBytes(str));
            var bytes = crc.GetBytes();
            // Guid(byte[]) throws unless the array holds exactly 16 bytes.
            var guid = new Guid(bytes);
            return guid.ToString();
        }
    }
}
