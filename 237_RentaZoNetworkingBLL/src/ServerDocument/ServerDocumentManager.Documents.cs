using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.DAL;
using RentaZo.Translation;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part of the first commit; written from ServerDocumentClientUpdateJob, which reads an online document's rows, and
    /// ServerOnlineTranslationDocument, the cached document whose locks "only ServerDocumentManager" releases.) The server's cache of
    /// the online documents it has opened, by ServerDocumentManager.GetDocumentKey: a document is loaded from the database once
    /// (238's TranslationDocumentDAL) and then served from the cache.
    /// </summary>
    public partial class ServerDocumentManager
    {
        private readonly Dictionary<string, ServerOnlineTranslationDocument> openDocuments = new Dictionary<string, ServerOnlineTranslationDocument>();

        /// <summary>
        /// The open document of the project, loaded from the database when it is not yet open. The caller takes the document's
        /// read or write lock before using it.
        /// </summary>
        internal ServerOnlineTranslationDocument OpenDocument(Guid serverProjectGuid, Guid documentGuid)
        {
            string key = GetDocumentKey(serverProjectGuid, documentGuid);
            lock (openDocuments)
            {
                ServerOnlineTranslationDocument document;
                if (!openDocuments.TryGetValue(key, out document))
                {
                    Document row;
                    using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
                    {
                        row = dtx.Documents.FirstOrDefault(d => d.ProjectGuid == serverProjectGuid && d.DocumentGuid == documentGuid);
                    }
                    if (row == null)
                    {
                        RentaZo.Translation.Storage.StorageService.ThrowDocumentDeletedException();
                    }

                    TranslationDocData data = TranslationDocumentDAL.Load(serverProjectGuid, documentGuid);
                    document = new ServerOnlineTranslationDocument(data, serverProjectGuid, row.Name, row.TargetLang);
                    openDocuments.Add(key, document);
                }

                document.UpdateLastUsedTime();
                return document;
            }
        }
    }
}
