/*
 * Serializable request that carries a project GUID and an archive name. The constructor stores
 * both values without checking them.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ArchiveProjectParams
    {
        [DataMember]
        public Guid ProjectGuid { get; set; }
        [DataMember]
        public String ArchiveName { get; set; }

        /// <summary>
        /// There is no parameterless constructor. DataContractSerializer does not need one, because
        /// it does not call constructors when it deserializes.
        /// </summary>
        public ArchiveProjectParams(Guid projectGuid, String archiveName)
        {
            ProjectGuid = projectGuid;
            ArchiveName = archiveName;
        }
    }
}
