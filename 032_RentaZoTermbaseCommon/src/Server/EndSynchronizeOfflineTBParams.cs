// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's callers and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class EndSynchronizeOfflineTBParams
    {
        public Guid OfflineCopyGuid;
        // What the client's build session returned after taking in the server's changes.
        public int TransactionCode;
    }
}
