// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. 209's ShareTBOnServerController passes the permissions kept from the termbase's earlier server copy
// (PermissionsStore), or null, as TBCreateServerInfo.PermissionsToRestore does for a new server termbase.
using System;
using RentaZo.Common.Security;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class CreateAndPublishParams
    {
        // Registered with the protobuf model under these names (167).
        public IObjectPermissionDetailsCollection PermissionsToRestore { get; set; }

        public CreateAndPublishParams()
        {
        }

        public CreateAndPublishParams(IObjectPermissionDetailsCollection permissionsToRestore)
        {
            PermissionsToRestore = permissionsToRestore;
        }
    }
}
