// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's RemoteHandler and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class LookupResult
    {
        // Per termbase asked (in the order of the request's server infos): its hits, and per hit its topics.
        public TBHit[][] Hits;
        public TBTopic[][][] Topics;
        public Exception[] exceptions;

        public Exception[] Exceptions => exceptions;
    }
}
