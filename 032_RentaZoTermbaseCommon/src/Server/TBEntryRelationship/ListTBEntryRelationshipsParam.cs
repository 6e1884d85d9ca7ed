/*
 * Serializable request that lists the relationships of one source entry in a termbase. It says
 * which satellite resource types to load and can name a project.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBEntryRelationship
{
    [Serializable]
    public class ListTBEntryRelationshipsParam
    {
        private Guid tbGuid;
        private int sourceEntryID;
        private Guid projectGuid;
        private SatelliteResourceTypes resourcesToLoad;

        public Guid TBGuid
        {
            get => tbGuid;
            set => tbGuid = value;
        }

        public int SourceEntryID
        {
            get => sourceEntryID;
            set => sourceEntryID = value;
        }

        public Guid ProjectGuid
        {
            get => projectGuid;
            set => projectGuid = value;
        }

        public SatelliteResourceTypes ResourcesToLoad
        {
            get => resourcesToLoad;
            set => resourcesToLoad = value;
        }

        /// <summary>
        /// Omitting projectGuid stores new Guid(), the all-zero value, because an optional Guid
        /// parameter can only default to that. resourcesToLoad is stored as given, with no check
        /// here.
        /// </summary>
        public ListTBEntryRelationshipsParam(Guid tbGuid, int sourceEntryId, SatelliteResourceTypes resourcesToLoad, Guid projectGuid = new Guid())
        {
            this.tbGuid = tbGuid;
            this.sourceEntryID = sourceEntryId;
            this.resourcesToLoad = resourcesToLoad;
            this.projectGuid = projectGuid;
        }
    }
}
