// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermHomeClientData
    {
        // Registered with the protobuf model under these names (167).
        public string[] AllLanguagesOfAllTBs;
        public List<TBInfo> Termbases;
        public string ProfileSearchSettingsXml;
    }
}
