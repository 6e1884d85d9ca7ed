// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TBHeaderInfo
    {
        // Registered with the protobuf model under these names (167).
        public Guid guid;
        public string name, description, authorInfo, clientID, projectID, defaultDomain, defaultSubject;
        public string[] languages;
        public bool isQTerm, readOnly, isModerated, isIntact;
        public DateTime lastModified;
        public int numberOfEntries, permission;
    }
}
