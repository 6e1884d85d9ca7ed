// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's RemoteHandler and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class GetSatelliteResourceParams
    {
        public Guid satelliteGuid;

        public GetSatelliteResourceParams(Guid satelliteGuid)
        {
            this.satelliteGuid = satelliteGuid;
        }
    }
}
