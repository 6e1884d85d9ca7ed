// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's RemoteHandler and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class GetEntryParams
    {
        public int Key { get; set; }
        // The entries of a request for several (167 registers it beside Key).
        public int[] Keys;
        public SatelliteResourceTypes ResourcesToLoad { get; set; }
        public Guid ProjectGuid { get; set; }
        public bool EntryNeedsModeration;
        public bool IncludeEntryHistory;

        public GetEntryParams(int key, SatelliteResourceTypes resourcesToLoad, Guid projectGuid, bool entryNeedsModeration, bool includeEntryHistory)
        {
            Key = key;
            ResourcesToLoad = resourcesToLoad;
            ProjectGuid = projectGuid;
            EntryNeedsModeration = entryNeedsModeration;
            IncludeEntryHistory = includeEntryHistory;
        }
    }
}
