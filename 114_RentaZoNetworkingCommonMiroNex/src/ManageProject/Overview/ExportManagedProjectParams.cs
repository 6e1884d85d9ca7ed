/*
 * Request to export a project. It carries the client's date as a preformatted string, which this
 * type passes through without parsing.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview {

    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportManagedProjectParams {

        [DataMember]
        public Guid ProjectId { get; private set; }

        [DataMember]
        public string ClientDateString { get; private set; }

        public ExportManagedProjectParams(Guid projectId, string clientDateString) {
            ProjectId = projectId;
            ClientDateString = clientDateString;
        }

    }
}
