using System;

namespace RentaZo.ReferenceDocuments.Transport
{
    /// <summary>
    /// Which corpus a package uploaded to the server is imported into (IServerCorpusManager.BeginImportDocuments).
    /// </summary>
    [Serializable]
    public class ReferenceDocumentsImportOptions
    {
        public Guid CorpusGuid;
        public Guid UploadedDataGuid;
    }
}
