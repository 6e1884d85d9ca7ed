/*
 * Request naming the project to archive and the archive name. Both values are set by the
 * constructor and otherwise only by the serializer.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Overview {

    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ArchiveManagedProjectParams {

        [DataMember]
        public Guid ProjectId { get; private set; }

        [DataMember]
        public string ArchiveName { get; private set; }

        public ArchiveManagedProjectParams(Guid projectId, string archiveName) {
            ProjectId = projectId;
            ArchiveName = archiveName;
        }
    }
}
