/*
 * Buffers entries added on the client and sends them to a server-side import handler in zipped
 * batches, while other import calls are forwarded directly. AddEntry collects entries until
 * batchSize is reached, then serializes the batch with BinaryFormatter into a single zip entry and
 * uploads it under the termbase batch timeout. Commit sends the remainder and then commits on the
 * server; Dispose only disposes the server handler, so entries not yet uploaded are never sent
 * unless Commit ran first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Bridarix.Utils;

using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Remoting;

using RentaZo.Activator.Common;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Termbase importer via Remoting.
    /// </summary>
    public class OldRemoteTBImportHandler : ITBImportHandler
    {
        #region Remoting connection control

        private ITBImportHandler serverHandler;

        public OldRemoteTBImportHandler(string remoteUrl, ITBImportHandler serverHandler)
        {
            this.remoteUrl = remoteUrl;
            // The same server version check as in the export handler.
            this.supportsCPM = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), remoteUrl);

            this.serverHandler = serverHandler;
            this.userName = serverHandler.UserName;

            // The default batch is 200 entries, and the buffer list is preallocated to that size.
            this.batchSize = 200;
            this.entryCache = new List<TBEntry>(batchSize);

            // Registers the server object with the sponsor; dispose unregisters it.
            LocalDirectEditHandlerBase.RegisterAtSponsor((MarshalByRefObject)serverHandler);
        }

        #endregion
        #region Import methods

        private byte[] ZipEntryList(string name, TBEntry[] entries)
        {
            using (MemoryStream compressedResult = new MemoryStream())
            {
                //compress
                ZipOutputStream zipStream = new ZipOutputStream(compressedResult);
                // Zip64 extensions are switched off, and the whole serialized array goes into one
                // zip entry with the given name.
                zipStream.UseZip64 = UseZip64.Off;
                zipStream.PutNextEntry(new ZipEntry(name));

                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(zipStream, entries);

                // Finish writes the zip trailer into the memory stream, which has to happen before
                // ToArray for the bytes to form a complete archive.
                zipStream.Finish();
                zipStream.Flush();
                return compressedResult.ToArray();
            }
        }

        private void uploadCache()
        {
            // The batch call runs inside a remoting context with the termbase batch timeout; the
            // buffer is cleared only after the upload returns, so a failed upload keeps the
            // entries.
            using (var ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TERMBASE_BATCH))
            {
                serverHandler.AddEntriesZipped(ZipEntryList("Entries", entryCache.ToArray()));
            }
            entryCache.Clear();
        }

        private void addEntry(TBEntry entry)
        {
            this.entryCache.Add(entry);
            // With the default size of 200, adding the 200th buffered entry triggers the upload.
            if (this.entryCache.Count >= batchSize)
            {
                uploadCache();
            }
        }

        public void AddEntry(RentaZo.Termbase.Common.TBEntry entry)
        {
            this.addEntry(entry);
        }

        /// <summary>
        /// Sends an already zipped batch straight to the server, bypassing the local buffer.
        /// </summary>
        public void AddEntriesZipped(byte[] zipFile)
        {
            using (var ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TERMBASE_BATCH))
            {
                serverHandler.AddEntriesZipped(zipFile);
            }
        }

        /// <summary>
        /// SetEntry, GetEntry, UpdateTb and Cancel go straight to the server; Cancel leaves the
        /// local buffer untouched.
        /// </summary>
        public void SetEntry(TBEntry entry)
        {
            serverHandler.SetEntry(entry);
        }

        public TBEntry GetEntry(int entryId, string user, bool loadImage)
        {
            return serverHandler.GetEntry(entryId, user, loadImage);
        }

        public void UpdateTb(TBGlobalInfo info)
        {
            serverHandler.UpdateTb(info);
        }

        /// <summary>
        /// The server commit runs in finally, so it is attempted even when uploading the remaining
        /// entries fails.
        /// </summary>
        public void Commit()
        {
            try
            {
                if (entryCache.Count > 0)
                    this.uploadCache();
            }
            finally
            {
                using (var ctx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TERMBASE_BATCH))
                {
                    serverHandler.Commit();
                }
            }
        }

        public void Cancel()
        {
            serverHandler.Cancel();
        }

        #endregion
        #region TBImportHandler Members

        private string userName;
        public string UserName { get { return userName; } }
        protected bool supportsCPM;
        public bool SupportsCustomPrefix { get { return supportsCPM; } }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            this.dispose(true);
        }

        protected bool disposed = false;

        /// <summary>
        /// The URL of the remote termbase handler.
        /// </summary>
        protected string remoteUrl;

        /// <summary>
        /// The server handler is disposed and unregistered only on the explicit Dispose path; the
        /// finalizer path just marks the object disposed, and a second call returns early.
        /// </summary>
        protected void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing Remote TB import handler.");
            if (this.disposed)
                return;

            if (disposing)
            {
                // dispose managed
                serverHandler.Dispose();
                LocalDirectEditHandlerBase.UnregisterAtSponsor((MarshalByRefObject)serverHandler);

                // tell the GC we are done
                GC.SuppressFinalize(this);
            }
            this.disposed = true;
        }

        ~OldRemoteTBImportHandler() { this.dispose(false); Log.WriteVerbose("RemoteTBImportHandler finalized."); }

        #endregion
        #region Batch logic

        private int batchSize;
        private List<TBEntry> entryCache;

        /// <summary>
        /// This is how many entries we send to the server in a batch.
        /// </summary>
        public int BatchSize
        {
            get
            {
                return batchSize;
            }
            // Also sets the list capacity, so the new size must not be below the number of entries
            // currently buffered, which List<T> rejects with ArgumentOutOfRangeException.
            set
            {
                batchSize = value;
                entryCache.Capacity = batchSize;
            }
        }

        #endregion

        #region Heavy methods

        public RentaZo.Termbase.Common.ITBImportHandler ServerHandler
        {
            get { return serverHandler; }
        }

        #endregion
    }
}
