/*
 * Wraps a version string for transfer as a data contract; the constructor stores it unchanged,
 * without parsing or checks.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class RentaZoVersion
    {
        [DataMember]
        public readonly string Version;

        public RentaZoVersion(string version)
        {
            Version = version;
        }
    }
}
