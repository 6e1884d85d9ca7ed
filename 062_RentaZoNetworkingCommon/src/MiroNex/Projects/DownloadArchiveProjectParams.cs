/*
 * Pairs an array of names with a client date string as a data contract. The date arrives as text,
 * so no parsing or format check happens here.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DownloadArchiveProjectParams
    {
        [DataMember]
        public string[] Names;

        [DataMember]
        public string ClientDateString;

        public DownloadArchiveProjectParams(string[] names, string clientDateString)
        {
            this.Names = names;
            this.ClientDateString = clientDateString;
        }
    }
}
