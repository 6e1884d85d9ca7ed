// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's RemoteHandler and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TBBatchLookupResults
    {
        // [termbase][segment]: the hits of each termbase of the session for each segment of the request.
        public TBHit[][][] Hits;
    }
}
