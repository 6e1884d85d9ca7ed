// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations; members from 209's TBSynchronizer and the field names 167's protobuf model registers.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class BeginSynchronizeOfflineTBParams
    {
        // The uploaded offline changes' file on the server.
        public Guid UploadedFileId;
        public Guid OfflineCopyGuid;
        public bool ReleaseOfflineCopy;
    }
}
