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

        /// <summary>
        /// (In no part; written from its callers, 237's ServerProjectTranslationDocImportOnServerController, which stores an
        /// imported document and its copies for other target languages in the transaction that adds them to the project.)
        /// Saves the whole document data (all its rows) under the project in the caller's transaction, through 238's
        /// TranslationDocumentDAL.
        /// </summary>
        public void SaveDocumentFull(Guid serverProjectGuid, string documentName, TranslationDocData data, TransactionAndConnectionScope scope)
        {
            TranslationDocumentDAL.Save(data, serverProjectGuid, documentName, scope);
        }

        /// <summary>
        /// (In no part; written from its caller, 237's ServerProjectTranslationDocImportOnServerController, which saves an open
        /// document it updated from a bilingual file while it holds the document's writer lock.) Saves the open document's data
        /// (all its rows) through 238's TranslationDocumentDAL; when the caller does not hold the document's writer lock
        /// (writerLockHeld false), the save takes it.
        /// </summary>
        internal void SaveDocument(ServerOnlineTranslationDocument document, bool writerLockHeld)
        {
            document.UpdateLastUsedTime();
            if (writerLockHeld)
            {
                TranslationDocumentDAL.Save(document.Document._data, document.ServerProjectGuid, document.DocumentName);
                return;
            }
            using (document.AcquireWriterLock(60000))
            {
                TranslationDocumentDAL.Save(document.Document._data, document.ServerProjectGuid, document.DocumentName);
            }
        }
    }
}
