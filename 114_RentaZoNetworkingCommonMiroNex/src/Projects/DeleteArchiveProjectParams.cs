/*
 * Serializable request that holds an array of archive names. The constructor stores the array
 * reference as given, null included.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DeleteArchiveProjectParams
    {
        [DataMember]
        public string[] Names { get; set; }

        public DeleteArchiveProjectParams(string[] names)
        {
            Names = names;
        }
    }
}
