/*
 * Serializable server facts: the version, the QTerm web address and a cloud flag; only
 * ServerVersion is fixed after construction.
 */
using System;
using RentaZo.Activator.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
	[Serializable]
	public class AppServerInfo
    {
        public AppServerInfo(RentaZoVersion serverVersion, string qTermWebAddress, bool isCloud)
		{
            ServerVersion = serverVersion;
			QTermWebAddress = qTermWebAddress;
            IsCloud = isCloud;
		}

        public readonly RentaZoVersion ServerVersion;
		public string QTermWebAddress;
        /// <summary>
        /// Optional on deserialization, so data without this field leaves IsCloud false.
        /// </summary>
        [OptionalField]
        public bool IsCloud;
	}
}
