/*
 * Holds one recorded activation of a license as public fields that the constructor sets together;
 * the time is kept in UTC and shown in local time through a wrapper property.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Common.ELMAdmin
{
    /// <summary>
    /// Helper class to store an activation of a license
    /// </summary>
    public class ActivationItem
    {
        public Guid ID;

        public Guid LicenseID;

        public string PcIdStr;

        /// <summary>
        /// Reading converts the stored UTC value to local time, and setting converts back with
        /// ToUniversalTime, so TimeStamp stays in UTC.
        /// </summary>
        public DateTime TimeStampLocal { get { return TimeStamp.ToLocalTime(); } 
          set
          {
            TimeStamp = value.ToUniversalTime();
          }
        }

        public DateTime TimeStamp;

        public Int32 Failure;

        public String IP;

        public RentaZoVersion ClientVersion;

      public SerialNumber SerialNum;

      public ActivationItem( Guid id, Guid licenseId, string pcIdStr,
                             DateTime timeStampUTC, Int32 failure, String ip, RentaZoVersion clientVersion,
                             SerialNumber serialNumber)
        {
            this.ID = id;
            this.LicenseID = licenseId;
            this.PcIdStr = pcIdStr;
            // Stored as given with no conversion, so callers must pass UTC.
            this.TimeStamp = timeStampUTC;
            this.Failure = failure;
            IP = ip;
            ClientVersion = clientVersion;
        SerialNum = serialNumber;
        }
    }
}
