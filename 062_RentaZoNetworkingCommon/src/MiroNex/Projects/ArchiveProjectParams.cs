/*
 * Carries a project GUID and an archive name as a data contract. Both fields stay writable after
 * construction, and the constructor stores its two arguments without checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ArchiveProjectParams
    {
        [DataMember]
        public System.Guid ProjectGuid;

        [DataMember]
        public string ArchiveName;

        public ArchiveProjectParams(System.Guid projectGuid, string archiveName)
        {
            this.ProjectGuid = projectGuid;
            this.ArchiveName = archiveName;
        }
    }
}
