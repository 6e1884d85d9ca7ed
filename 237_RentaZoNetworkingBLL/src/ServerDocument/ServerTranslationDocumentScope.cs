using System;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part; written from its caller, ServerDocumentSyncJob, which opens a document of a server project for one user's
    /// sync: for writing when it commits the user's changes, else for reading.) An open document of the server's document cache
    /// (ServerDocumentManager.OpenDocument) held under its writer or read lock until the scope is disposed.
    /// </summary>
    internal sealed class ServerTranslationDocumentScope : IDisposable
    {
        // The waits of the built callers: ServerDocumentClientUpdateJob's read lock, ServerDocumentManager.SaveDocument's writer lock.
        private const int ReadLockTimeout = 15000;
        private const int WriterLockTimeout = 60000;

        private IDisposable lockScope;

        /// <summary>
        /// The open document; its in-memory document is Document.Document.
        /// </summary>
        public ServerOnlineTranslationDocument Document { get; private set; }

        public ServerTranslationDocumentScope(Guid serverProjectGuid, Guid documentGuid, bool forWriting)
        {
            Document = ServerDocumentManager.Instance.OpenDocument(serverProjectGuid, documentGuid);
            if (forWriting)
                lockScope = Document.AcquireWriterLock(WriterLockTimeout);
            else
                lockScope = Document.AcquireReadLock(ReadLockTimeout);
        }

        public void Dispose()
        {
            if (lockScope == null)
                return;
            Document.UpdateLastUsedTime();
            lockScope.Dispose();
            lockScope = null;
        }
    }
}
