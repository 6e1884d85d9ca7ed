using System;
using System.Text;

namespace RentaZo.WordfastCommon
{
    internal static class Helper
    {
        private static Random rnd = new();


        /// <summary>
        /// Returns length hexadecimal characters, or an empty string when length is zero or
        /// negative.
        /// </summary>
        public static string GenerateRandomString(int length)
        {
            StringBuilder sb = new();
            for (int i = 0; i < length; i++)
            {
                // Next's upper bound is exclusive, so each character is a single uppercase digit
                // from 0 to F.
                string hexValue = rnd.Next(0, 16).ToString("X");
                sb.Append(hexValue);
            }
            return sb.ToString();
        }
    }
}
