/*
 * Serializable form of ElmServerInfo whose two URLs alone decide equality and hashing, while XML
 * elements it does not know are kept aside.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Activator.Common.ELM
{
    public class PersistedElmServerInfo : IEquatable<PersistedElmServerInfo>
    {
        public PersistedElmServerInfo()
        {
        }

        public PersistedElmServerInfo(ElmServerInfo server)
        {
            ServerUrl = server.ServerUrl;
            CredentialUrl = server.CredentialUrl;
        }

        public string ServerUrl { get; set; }

        public string CredentialUrl { get; set; }

        /// <summary>
        /// XmlSerializer puts unrecognized child elements here and writes them back on save; they
        /// play no part in equality.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public override int GetHashCode()
        {
            // Joining the URLs with '#' makes equal URL pairs hash alike, and null parts
            // concatenate as empty.
            return (ServerUrl + "#" + CredentialUrl).GetHashCode();
        }

        public bool Equals(PersistedElmServerInfo other)
        {
            return ServerUrl == other.ServerUrl && CredentialUrl == other.CredentialUrl;
        }

        public override bool Equals(object obj)
        {
            return Equals((PersistedElmServerInfo) obj);
        }
    }
}
