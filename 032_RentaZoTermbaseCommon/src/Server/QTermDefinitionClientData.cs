// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermDefinitionClientData : QTermSettingsClientDataBase
    {
        // Registered with the protobuf model under these names (167).
        public TBMetaDefinitionData MetaDefinitions;
    }
}
