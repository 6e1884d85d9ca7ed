/*
 * Moves translation memory entries between a local TM and a temporary zip file, and transfers that
 * file to or from a remoting client in chunks. For export, ExportToLocalZipEx queues a thread-pool
 * job that serializes entries into the zip. The client then calls StartDownload, calls GetBytes
 * repeatedly, and ends with FinishedDownload. For import, the client calls StartUpload, SendBytes
 * repeatedly and FinishedUpload, then ImportFromLocalZip, which queues a job that adds the zipped
 * entries through a build session. Both jobs share the temp path and stream, the progress counters
 * and the cancel flag. They swallow exceptions, so clients poll FinishedLocalProcessing and
 * SuccessFulServerSideProcessing to learn the outcome.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Threading;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using ICSharpCode.SharpZipLib.Zip;
using Log = Bridarix.Utils.Log;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using TMCorruptIndexException = RentaZo.TMEngineWrapper.TMCorruptIndexException; // what 078's engine throws

using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// As a MarshalByRefObject, an instance is handed to clients by reference, so every client call
    /// runs here on the server.
    /// </summary>
    public class ServerTMXImportExportHandler: MarshalByRefObject, IServerTMXImportExportHandler, IDisposable
    {
        /// <summary>
        /// One shared sponsor renews the leases of all registered handlers, each time by two
        /// minutes.
        /// </summary>
        private static ClientSponsor clientSponsor = new ClientSponsor(TimeSpan.FromMinutes(2.0));

        /// <summary>
        /// A handler that is never registered is still collected when its lease runs out between
        /// client calls.
        /// </summary>
        public static void RegisterAtSponsor(ServerTMXImportExportHandler o)
        {
            ServerTMXImportExportHandler.clientSponsor.Register(o);
        }

        public static void UnregisterAtSponsor(ServerTMXImportExportHandler o)
        {
            ServerTMXImportExportHandler.clientSponsor.Unregister(o);
        }

        /// <summary>
        /// Lease times can only be set while the lease is in the Initial state. The lease starts at
        /// three minutes, each call renews it to at least three minutes, and the sponsor gets two
        /// minutes to answer before the lease expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromMinutes(3.0);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(2.0);
                lease.RenewOnCallTime = TimeSpan.FromMinutes(3.0);
            }
            return lease;
        }

        public void Dispose()
        {
            this.dispose(true);
        }

        private bool disposed;
        private EventHandler disposeEventHandler;

        /// <summary>
        /// Synchronized accessors lock on the instance, so adding and removing handlers from
        /// different remoting threads cannot lose a subscriber.
        /// </summary>
        public event System.EventHandler DisposeEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { disposeEventHandler += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { disposeEventHandler -= value; }
        }

        /// <summary>
        /// The disposed flag makes a second call a no-op. Only the explicit path (true) closes the
        /// stream, deletes the temp file and raises DisposeEvent with null event args. The
        /// finalizer path only sets the flag.
        /// </summary>
        protected virtual void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing ServerTMXImportExportHandler.");

            if (this.disposed)
                return;
            this.disposed = true;

            if (disposing)
            {
                if (zippedStream != null)
                {
                    zippedStream.Close();
                }
                if (File.Exists(zippedFilePath))
                {
                    try
                    {
                        File.Delete(zippedFilePath);
                    }
                    catch
                    {
                    }
                }
                // Once cleanup has run explicitly, the finalizer is skipped.
                GC.SuppressFinalize(this);
                if (disposeEventHandler != null)
                    disposeEventHandler(this, null);
            }
        }

        ~ServerTMXImportExportHandler()
        {
            this.dispose(false);
            Log.WriteVerbose("ServerTMXImportExportHandler finalized.");
        }

        private IServerTranslationMemoryManager serverTMManager;
        private LocalTM localTM;
        private TMProjectInfo info;

        public ServerTMXImportExportHandler(LocalTM localTM, TMProjectInfo info, IServerTranslationMemoryManager serverTMManager)
        {
            this.info = info;
            this.localTM = localTM;
            this.serverTMManager = serverTMManager;
        }

        public TMProjectInfo Info
        {
            get
            {
                return info;
            }
        }

        /// <summary>
        /// Each zip entry holds one serialized list of at most this many entries.
        /// </summary>
        public static readonly int sliceSizeOfTMEntryList = 10000;

        public int SliceSizeOfTMEntryList
        {
            get
            {
                return sliceSizeOfTMEntryList;
            }
        }

        public Guid Guid
        {
            get
            {
                return ((GlobalInfo)this.info.GlobalInfo).Guid;
            }
        }

        public int AllEntryCount
        {
            get
            {
                return this.export_allEntryCount;
            }
        }

        /// <summary>
        /// Returns -1 once the job has finished, so a poller can tell completion apart from
        /// progress. During an export of 25000 entries it climbs from 0 to 25000.
        /// </summary>
        public int CurrentEntryIndexProcessed
        {
            get
            {
                return this.finishedLocalProcessing ? -1 : this.currentEntryIndex;
            }
        }

        /// <summary>
        /// Holds 1 until the export job replaces it with localTM.Count. The import job never sets
        /// it.
        /// </summary>
        private int export_allEntryCount = 1;
        private int currentEntryIndex;
        private int importAddedToTM;

        private bool finishedLocalProcessing;
        private bool successfulServerSideProcessing;

        /// <summary>
        /// The temp file and its stream are reused in turn. The export job writes them and
        /// StartDownload reopens them for reading; StartUpload writes them and the import job
        /// reopens them for reading.
        /// </summary>
        private string zippedFilePath;
        private FileStream zippedStream;

        /// <summary>
        /// Both jobs check this before each entry and throw OperationCanceledException, which their
        /// outer catch swallows.
        /// </summary>
        private bool cancelledByClient;

        public bool FinishedLocalProcessing
        {
            get
            {
                return this.finishedLocalProcessing;
            }
        }

        public bool SuccessFulServerSideProcessing
        {
            get
            {
                return this.successfulServerSideProcessing;
            }
        }

        public long ZippedFileSize
        {
            get
            {
                return zippedStream == null ? -1 : zippedStream.Length;
            }
        }

        public void SignalCancel()
        {
            cancelledByClient = true;
        }

        /// <summary>
        /// A null filter makes the job use the plain iterator, so the zero window and sort
        /// arguments are never used.
        /// </summary>
        public void ExportToLocalZip()
        {
            ExportToLocalZipEx(0,0,0,null);
        }

        private int preferredWindowSize;
        private QueryWindowSortDimension sortDimension;
        private QueryWindowSortOrder sortOrder;
        private QueryFilter queryFilter;

        /// <summary>
        /// Returns at once. The flags are reset first so a poller does not see the previous run's
        /// results.
        /// </summary>
        public void ExportToLocalZipEx(int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter)
        {
            finishedLocalProcessing = false;
            successfulServerSideProcessing = false;
            this.preferredWindowSize = preferredWindowSize;
            this.sortDimension = sortDimension;
            this.sortOrder = sortOrder;
            this.queryFilter = queryFilter;
            ThreadPool.QueueUserWorkItem(new WaitCallback(ExportToLocalZipThread));
        }

        private void ExportToLocalZipThread(object state)
        {
            TMIterator iter = null;
            ZipOutputStream zippedFileStream = null; 
            try
            {
                try
                {
                    // Window size, sort and filter reach the iterator only when a filter is given.
                    if (queryFilter != null)
                        iter = localTM.CreateIterator(true, preferredWindowSize, sortDimension, sortOrder, queryFilter);
                    else
                        iter = localTM.CreateIterator(true);
                }
                catch (TMCorruptIndexException) 
                {
                    // On a corrupt index the TM is unloaded before rethrowing. The outer catch
                    // then ends the job with the success flag still false.
                    TMFunctions.TryToUnloadTM(info.GlobalInfo.Guid);
                    throw;
                }
                export_allEntryCount = localTM.Count;
                IFormatter serializerFormatter = new BinaryFormatter();

                // GetTempFileName creates an empty file, which OpenOrCreate then opens for
                // writing.
                zippedFilePath = Path.GetTempFileName();
                zippedStream = new FileStream(this.zippedFilePath, FileMode.OpenOrCreate, FileAccess.Write) as FileStream;
                zippedFileStream = new ZipOutputStream(zippedStream);
                zippedFileStream.SetLevel(9);
                // The first zip entry is named "0". Each later entry is named after the count of
                // entries already written: 25000 entries give "0", "10000" and "20000", holding
                // 10000, 10000 and 5000.
                ZipEntry zippedEntry = new ZipEntry("0");
                zippedFileStream.PutNextEntry(zippedEntry);

                IList<TMEntry> tmEntryList = new List<TMEntry>(sliceSizeOfTMEntryList);

                currentEntryIndex = 0;
                while (!iter.IsEof())
                {
                    if (cancelledByClient)
                        throw new OperationCanceledException();

                    tmEntryList.Add(iter.GetCurrent());
                    iter.MoveNext();
                    ++currentEntryIndex;
                    // The last-access time is refreshed for every entry while a long export runs.
                    info.UpdateTimeOfLastAccess();
                    if (tmEntryList.Count >= sliceSizeOfTMEntryList)
                    {
                        serializerFormatter.Serialize(zippedFileStream, tmEntryList);
                        tmEntryList.Clear();
                        zippedEntry = new ZipEntry(this.currentEntryIndex.ToString());
                        zippedFileStream.PutNextEntry(zippedEntry);
                    }
                }
                // Writes the final partial slice, here the remaining 5000.
                if (tmEntryList.Count > 0)
                    serializerFormatter.Serialize(zippedFileStream, tmEntryList);

                zippedFileStream.Flush();

                // Finish writes the zip central directory, which the ZipFile reader used by import
                // needs in order to list the entries.
                zippedFileStream.Finish();
                zippedFileStream.Close();
                successfulServerSideProcessing = true;
            }
            catch
            {
            }
            finally
            {
                // The finally block marks the job finished in every outcome. The closes are
                // wrapped because either stream may be null or already closed.
                this.finishedLocalProcessing = true;
                try
                {
                    zippedFileStream.Close();
                }
                catch
                {
                }
                try
                {
                    zippedStream.Close();
                }
                catch
                {
                }
                if (iter != null)
                    iter.Dispose();
                iter = null;
            }
        }

        /// <summary>
        /// Returns up to 50 KB per call and 0 at end of file. It returns -1 with null data while
        /// the job runs or before StartDownload, because the export's closed write stream reports
        /// CanRead as false.
        /// </summary>
        public int GetBytes(out byte[] data)
        {
            int c_manageSize = 50 * 1024;
            data = new byte[c_manageSize];
            if (!finishedLocalProcessing || zippedStream == null || !zippedStream.CanRead)
            {
                data = null;
                return -1;
            }
            int sentBytes = zippedStream.Read(data, 0, data.Length);
            return sentBytes;
        }

        /// <summary>
        /// Must follow a completed export; it reopens the temp file for reading from the start.
        /// </summary>
        public void StartDownload()
        {
            zippedStream = new FileStream(this.zippedFilePath, FileMode.Open, FileAccess.Read) as FileStream;
        }
        /// <summary>
        /// Closes the read stream and deletes the temp file. A delete failure is ignored.
        /// </summary>
        public void FinishedDownload()
        {
            if (zippedStream != null)
            {
                zippedStream.Close();
            }
            try
            {
                File.Delete(this.zippedFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a fresh temp file. Its path is what ImportFromLocalZip later reads, so the
        /// upload must be finished before the import starts.
        /// </summary>
        public void StartUpload()
        {
            zippedFilePath = Path.GetTempFileName();
            zippedStream = new FileStream(this.zippedFilePath, FileMode.OpenOrCreate, FileAccess.Write) as FileStream;
        }

        public void FinishedUpload()
        {
            if (zippedStream != null)
            {
                zippedStream.Flush();
                zippedStream.Close();
            }
            // A cancelled upload removes the partial file. The path stays set.
            if (cancelledByClient)
            {
                try
                {
                    File.Delete(this.zippedFilePath);
                }
                catch {
                }
            }
        }

        /// <summary>
        /// Appends the first sentBytes bytes of data. Calls before StartUpload or after
        /// FinishedUpload are silently ignored.
        /// </summary>
        public void SendBytes(byte[] data, int sentBytes)
        {
            if (zippedStream != null && zippedStream.CanWrite)
            {
                zippedStream.Write(data, 0, sentBytes);
            }
        }

        public void ImportFromLocalZip()
        {
            finishedLocalProcessing = false;
            successfulServerSideProcessing = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(ImportFromLocalZipThread));
        }

        private void ImportFromLocalZipThread(object state)
        {
            BuildSession newTmSession = null;
            ZipFile zippedFileStream = null;
            try
            {
                try
                {
                    // Entries go into a build session and are written by Commit in the finally
                    // block.
                    newTmSession = localTM.InternalTM.GetBuildSession();
                }
                catch (TMCorruptIndexException)
                {
                    TMFunctions.TryToUnloadTM(info.GlobalInfo.Guid);
                    throw;
                }
                currentEntryIndex = 0;
                importAddedToTM = 0;
                zippedStream = new FileStream(this.zippedFilePath, FileMode.Open, FileAccess.Read) as FileStream;
                zippedFileStream = new ZipFile(zippedStream);
                bool stopBatch = false;
                // Enumerating the ZipFile yields the entries listed in its central directory, in
                // the order export wrote them.
                foreach (ZipEntry zippedEntry in zippedFileStream)
                {
                    if (cancelledByClient)
                        throw new OperationCanceledException();

                    info.UpdateTimeOfLastAccess();
                    
                    Stream unzippedStream = zippedFileStream.GetInputStream(zippedEntry);


                    // Each entry is copied into memory in 2 KB reads, then rewound to the start
                    // before deserializing.
                    MemoryStream memoryStream = new MemoryStream();
                    const int len = 2048;
                    int size;
                    byte[] buf;

                    buf = new byte[len];

                    buf = new byte[len];
                    while ((size = unzippedStream.Read(buf, 0, buf.Length)) > 0)
                        memoryStream.Write(buf, 0, size);
                    unzippedStream.Close();


                    IFormatter serializerFormatter = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    IList<TMEntry> tmEntryList = (IList<TMEntry>)serializerFormatter.Deserialize(memoryStream);
                    foreach (TMEntry tmEntry in tmEntryList)
                    {
                        if (cancelledByClient)
                            throw new OperationCanceledException();

                        // currentEntryIndex counts every entry read, while importAddedToTM counts
                        // only the entries the session accepted.
                        ++currentEntryIndex;

                        try
                        {
                            newTmSession.AddEntry(tmEntry, TMStorageBehavior.CreateConfirm());
                            ++importAddedToTM;
                        }
                        catch (Exception ex)
                        {
                            // The exception handler's ContinueBatch decides the outcome: the
                            // failed entry is skipped, or the whole import stops. Stopping still
                            // reaches the line that sets the success flag.
                            if (!ServerExceptionHandler.Instance.Process(ex, this.ToString(), true, "").ContinueBatch)
                            {
                                stopBatch = true;
                                break;
                            }
                        }
                    }
                    if (stopBatch)
                        break;
                }

                successfulServerSideProcessing = true;
            }
            catch
            {
            }
            finally
            {
                // Because Commit runs here, entries added before a cancel or error are kept.
                if (newTmSession != null)
                {
                    newTmSession.Commit();
                    newTmSession.TryDispose();
                }
                try
                {
                    zippedFileStream.Close();
                }
                catch
                {
                }
                try
                {
                    zippedStream.Close();
                }
                catch
                {
                }
                // The uploaded file is deleted whatever the outcome.
                try
                {
                    File.Delete(this.zippedFilePath);
                }
                catch
                {
                }
                // Set last, so a poller sees the job finished only after commit and cleanup.
                finishedLocalProcessing = true;
            }
        }
    }
}
