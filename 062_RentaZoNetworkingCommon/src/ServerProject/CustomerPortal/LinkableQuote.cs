/*
 * Wraps a project id in a read-only field that DataContract serialization picks up through its
 * DataMember attribute.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.CustomerPortal
{
    [DataContract]
    public class LinkableQuote
    {
        [DataMember]
        public readonly string ProjectId;

        public LinkableQuote(string projectId)
        {
            ProjectId = projectId;
        }
    }
}
