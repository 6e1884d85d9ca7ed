// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermGeneralClientData
    {
        // Registered with the protobuf model under these names (167).
        public List<TBEntryRelationship.TBEntryRelationshipInfoEx> EntryRelationShips;
        public TBEntry Entry;
        public List<TBEntry> Entries;
        public TBGlobalInfo GlobalInfo;
        public TBMetaDefinitionData MetaDefinitions;
        public List<TBFilter> Filters;
        public string ProfileBrowseTermBaseSettingsXml;
        public int TermbasePermission;
        public List<TBEntryHistoryBase> EntryHistory;
    }
}
