/*
 * Holds five identity strings for a hello message: id, computer name, version, edition and serial
 * number. None of them may be null or empty.
 */
using System;

namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoHelloParams
    {
        public readonly string RentaZoId;
        public readonly string ComputerName;
        public readonly string RentaZoVersion;
        public readonly string RentaZoEdition;
        public readonly string RentaZoSerialNumber;
        public RentaZoHelloParams(string rentaZoId, string computerName, string rentaZoVersion, string rentaZoEdition, string rentaZoSerialNumber)
        {
            // The checks run in parameter order, so the exception names the first bad argument.
            // ArgumentNullException is used even when the string is empty rather than null.
            if (string.IsNullOrEmpty(rentaZoId))
            {
                throw new ArgumentNullException(nameof(rentaZoId));
            }
            if (string.IsNullOrEmpty(computerName))
            {
                throw new ArgumentNullException(nameof(computerName));
            }
            if (string.IsNullOrEmpty(rentaZoVersion))
            {
                throw new ArgumentNullException(nameof(rentaZoVersion));
            }
            if (string.IsNullOrEmpty(rentaZoEdition))
            {
                throw new ArgumentNullException(nameof(rentaZoEdition));
            }
            if (string.IsNullOrEmpty(rentaZoSerialNumber))
            {
                throw new ArgumentNullException(nameof(rentaZoSerialNumber));
            }
            // Fields are assigned only after every check has passed, so no half-filled instance
            // can exist.
            RentaZoId = rentaZoId;
            ComputerName = computerName;
            RentaZoVersion = rentaZoVersion;
            RentaZoEdition = rentaZoEdition;
            RentaZoSerialNumber = rentaZoSerialNumber;
        }
    }
}
