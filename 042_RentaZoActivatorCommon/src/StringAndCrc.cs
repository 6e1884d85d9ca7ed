using System;
using System.Globalization;

namespace RentaZo.Activator.Common
{
    /// <summary>
    /// Simple holder for a string and it's crc value.
    /// </summary>
    [Serializable]
    public class StringAndCrc
    {
        // The string data
        public string str;
        // The CRC32 value of the string
        public int crc;

        /// <summary>
        /// Returns the CRC32 value as a string, no digit separator, in english culture.
        /// </summary>
        public string crcS => crc.ToString(CultureInfo.GetCultureInfo("en-US"));

        /// <summary>
        /// Initializes the StringAndCrc holder.
        /// </summary>
        /// <param name="str">The string holder.</param>
        /// <param name="crc">Thc CRC32 value of the string.</param>
        public StringAndCrc(string str, int crc)
        {
            this.str = str;
            this.crc = crc;
        }
    }
}
