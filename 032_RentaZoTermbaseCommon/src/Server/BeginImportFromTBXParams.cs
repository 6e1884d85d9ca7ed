// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. Members from 167's protobuf registration (auto-properties Files and Options), Files as in
// BeginImportFromMultiTermParams.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class BeginImportFromTBXParams
    {
        /// <summary>
        /// Uploaded file id -> file name.
        /// </summary>
        public Dictionary<Guid, string> Files { get; set; }
        public TBXImportOptions Options { get; set; }
    }
}
