using System;
using RentaZo.Common.Application;

namespace RentaZo.ReferenceDocuments.Transport
{
    /// <summary>
    /// What a server-side export of a corpus' documents covers (IServerCorpusManager.BeginExportDocuments).
    /// </summary>
    [Serializable]
    public class ReferenceDocumentsExportOptions
    {
        public Guid CorpusGuid;
        public Guid[] DocumentGuids;
        public UserApplicationData.CompressionOptions CompressionOption;
    }
}
