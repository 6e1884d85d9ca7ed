/*
 * Wraps an array of names as a data contract. The constructor keeps the caller's array reference
 * as it is, including null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DeleteArchiveProjectParams
    {
        [DataMember]
        public string[] Names;

        public DeleteArchiveProjectParams(string[] names)
        {
            this.Names = names;
        }
    }
}
