/*
 * Carries a project GUID and a client date string, both readonly, as a data contract.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ExportProjectParams
    {
        [DataMember]
        public readonly System.Guid ProjectGuid;

        [DataMember]
        public readonly string ClientDateString;

        /// <summary>
        /// Stores both arguments as given. The date string is neither parsed nor validated.
        /// </summary>
        public ExportProjectParams(
                System.Guid projectGuid,
                string clientDateString
            )
        {
            this.ProjectGuid = projectGuid;
            this.ClientDateString = clientDateString;
        }
    }

}
