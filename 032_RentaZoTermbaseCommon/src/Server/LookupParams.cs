// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's RemoteHandler and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class LookupParams
    {
        public LookupServerInfo[] lookupServerInfos;
        public RentaZo.CoreStructures.Segment segment;
        public bool excludeTopics;

        public LookupParams(LookupServerInfo[] lookupServerInfos, RentaZo.CoreStructures.Segment segment, bool excludeTopics)
        {
            this.lookupServerInfos = lookupServerInfos;
            this.segment = segment;
            this.excludeTopics = excludeTopics;
        }
    }
}
