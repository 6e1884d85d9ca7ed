/*
 * Serializable request that carries archive names and a client-supplied date string. Both are kept
 * exactly as passed, and the date stays unparsed text.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DownloadArchiveProjectParams
    {
        [DataMember]
        public string[] Names { get; set; }
        [DataMember]
        public string ClientDateString { get; set; }

        public DownloadArchiveProjectParams(string[] names, string clientDateString)
        {
            Names = names;
            ClientDateString = clientDateString;
        }
    }
}
