// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermSearchTermsClientData
    {
        // Registered with the protobuf model under these names (167).
        public string ProfileSearchSettingsXml;
        public List<TBInfo> TermBases;
        public string[] Languages;
        public List<UserDetail> Users;
    }
}
