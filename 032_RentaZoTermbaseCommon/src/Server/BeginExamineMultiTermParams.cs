// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. Members from 167's protobuf registration (FilePath, UploadFileId, Underscorize).
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class BeginExamineMultiTermParams
    {
        public string FilePath;
        public Guid UploadFileId;
        public bool Underscorize;
    }
}
