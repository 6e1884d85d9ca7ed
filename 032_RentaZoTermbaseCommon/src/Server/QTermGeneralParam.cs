// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermGeneralParam : ProfileSearchSettingsData
    {
        // Registered with the protobuf model under these names (167).
        public GetTBFiltersParams FiltersParam;
        public GetEntryParams GetEntryParams;
        public bool IncludeEntries;
        public bool IncludeEntry;
        public bool IncludeEntryRelationShips;
        public bool IncludeFilters;
        public bool IncludeGlobalInfo;
        public bool IncludeMetaDefinitions;
        public bool IncludeProfileBrowseTermbaseSettings;
        public bool IncludeTermbasePermission;
        public TBEntryRelationship.ListTBEntryRelationshipsParam ListTBEntryRelationshipsParam;
        public Guid ProjectGuid;
        public Guid TermbaseGuid;

    }
}
