/*
 * Imports resource entries from a zip file on disk. DoJob calls the subclass hook initResource,
 * buffers each zip entry in memory, decodes it into a list of T and passes every item to addEntry,
 * then calls commitResource; disposeResource runs last in every case. Entries are decoded with
 * BinaryFormatter or, when compactSerialize is set, with the caller's compactLoadFunc. Progress
 * and cancellation are shared with an optional master job. doDispose closes the stream, deletes
 * the import file and raises DisposeEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Common.Job;

using Bridarix.Utils.Application;
using RentaZo.Security.Model.WCF;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common.ResFx
{
    public abstract partial class ResourceImporterFromZip<T> : JobBase
    {
        /// <summary>
        /// Selects the decoding path in DeserializeEntries; when true, the constructor requires
        /// compactLoadFunc to be non-null.
        /// </summary>
        protected bool compactSerialize;
        protected Func<ByteBuffer, T> compactLoadFunc;
        protected string filePathToImportFrom;
        protected FileStream zippedStream;
        private IJobInfoProvider masterJobInfo;

        public virtual bool UsesBinaryFormatter
        {
            get
            {
                // The inverse of compactSerialize, so a compact importer reports false.
                return !compactSerialize;
            }
        }

        protected override void doDispose()
        {
            if (zippedStream != null)
                zippedStream.Close();
            // Any failure to delete the import file is swallowed, so disposal does not throw here
            // and the file may be left behind.
            if (File.Exists(filePathToImportFrom))
            {
                try
                {
                    File.Delete(filePathToImportFrom);
                }
                catch
                { }
            }
            if (DisposeEvent != null)
                DisposeEvent(this, null);
        }

        #region initialization
        /// <summary>
        /// Uses the BinaryFormatter path with no compact loader.
        /// </summary>
        public ResourceImporterFromZip(string filePathToImportFrom, IJobInfoProvider masterJobInfoProvider)
            : this(filePathToImportFrom, masterJobInfoProvider, false, null)
        {
        }

        public ResourceImporterFromZip(string filePathToImportFrom, IJobInfoProvider masterJobInfoProvider, bool compactSerialize, Func<ByteBuffer, T> compactLoadFunc)
            : base(null)
        {
            if (string.IsNullOrEmpty(filePathToImportFrom))
                throw new ArgumentNullException();

            if (!File.Exists(filePathToImportFrom))
                throw new ArgumentException("No file exists at the specified path.");

            // Checked at construction so that DeserializeEntries can call compactLoadFunc without
            // a null check.
            if (compactSerialize && compactLoadFunc == null)
                throw new ArgumentNullException("compactLoadFunc");

            this.filePathToImportFrom = filePathToImportFrom;
            this.masterJobInfo = masterJobInfoProvider;
            this.compactSerialize = compactSerialize;
            this.compactLoadFunc = compactLoadFunc;
        }
        #endregion

        protected abstract void initResource();

        protected abstract void commitResource();

        protected abstract void disposeResource();

        protected abstract void addEntry(T entry);

        #region JobBase implementation
        public override void DoJob()
        {
            ZipFile zippedFile = null;
            try
            {
                this.initResource();

                this.zippedStream = new FileStream(this.filePathToImportFrom, FileMode.Open, FileAccess.Read);
                zippedFile = new ZipFile(this.zippedStream);
                List<ZipEntry> zipEntries = new List<ZipEntry>();
                foreach (ZipEntry ze in zippedFile)
                    zipEntries.Add(ze);

                // The maximum is an estimate that takes each zip entry to hold batchSizeOfExport
                // items; for example, 3 entries with a batch size of 1000 give 3000. Progress then
                // advances once per decoded item.
                this.JobInfo.MaxProgress = ResourceExporterToZip<T>.batchSizeOfExport * zipEntries.Count;
                this.JobInfo.CurrentProgress = 0;
                this.JobInfo.LogInfo(CommonProgressTexts.Converting);
                if (this.masterJobInfo != null)
                {
                    this.masterJobInfo.JobInfo.MaxProgress = this.JobInfo.MaxProgress;
                    this.masterJobInfo.JobInfo.CurrentProgress = 0;
                }

                for (int i = 0; i < zipEntries.Count; i++)
                {
                    // Cancelling this job or the master job returns before commitResource, so
                    // nothing is committed. The finally block still runs disposeResource and
                    // closes the zip.
                    if (JobInfo.IsCancelled ||
                        (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled))
                        return;

                    UpdateResourceLastUsedTime();

                    // Copies the entry's decompressed bytes into memory in 128 KB chunks so that
                    // the deserializers get a seekable stream.
                    Stream currentZE = zippedFile.GetInputStream(zipEntries[i]);
                    MemoryStream currentZipEntryUnzippedStream = new MemoryStream();
                    int len;
                    byte[] buff = new byte[128 * 1024];
                    while ((len = currentZE.Read(buff, 0, buff.Length)) > 0)
                        currentZipEntryUnzippedStream.Write(buff, 0, len);
                    currentZE.Close();
                    // Entries shorter than 8 bytes are skipped and contribute no items and no
                    // progress.
                    if (currentZipEntryUnzippedStream.Length >= 8)
                    {
                        List<T> entriesInCurrentDag = this.DeserializeEntries(currentZipEntryUnzippedStream);
                        for (int j = 0; j < entriesInCurrentDag.Count; j++)
                        {

                            if (JobInfo.IsCancelled ||
                                        (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled))
                                return;

                            this.JobInfo.CurrentProgress++;
                            if (this.masterJobInfo != null)
                                this.masterJobInfo.JobInfo.CurrentProgress++;
                            // A failing item is passed to ExceptionHandler. If it allows the batch
                            // to continue, only that item is lost. Otherwise the exception
                            // propagates, and commitResource is skipped.
                            try
                            {
                                this.addEntry(entriesInCurrentDag[j]);
                            }
                            catch (Exception e)
                            {
                                // if there are big tms where some certain problems could occur it will still be importable
                                if (!ExceptionHandler.Instance.ProcessException(e, this.ToString(), "", true).ContinueBatch)
                                    throw;
                            }
                        }
                    }
                }

                this.commitResource();

                this.JobInfo.LogInfo(CommonProgressTexts.DoneConverting);
            }
            finally
            {
                // Runs after success, cancellation or an exception. zippedStream is closed here,
                // and doDispose closes it again if it is still set.
                this.disposeResource();

                if (zippedFile != null)
                    zippedFile.Close();
                if (zippedStream != null)
                    zippedStream.Close();
            }
        }

        public event EventHandler DisposeEvent;

        protected virtual List<T> DeserializeEntries(MemoryStream currentZipEntryUnzippedStream)
        {            
            if (!compactSerialize)
            {
                IFormatter bf = new BinaryFormatter();
                bf.Binder = new Bridarix.Utils.Serialization.KnownTypesSerializationBinder(RentaZo.Security.Model.WCF.CompatibilitySerializationBinder.Instance);
                // Writing the buffered entry left the position at the end, so the stream is
                // rewound before BinaryFormatter reads it.
                currentZipEntryUnzippedStream.Seek(0, SeekOrigin.Begin);
                return (List<T>)bf.Deserialize(currentZipEntryUnzippedStream);
            }
            else
            {
                // The second argument is the current position, which after the copy equals the
                // entry's length, because this path does not rewind.
                ByteBuffer deserializeBuffer = new ByteBuffer(currentZipEntryUnzippedStream.ToArray(), (int)currentZipEntryUnzippedStream.Position);
                // The array that compactLoadFunc builds is copied into a new list to match the
                // return type of the BinaryFormatter path.
                return new List<T>(deserializeBuffer.CreateAndCompactLoadArray<T>(false, compactLoadFunc));
            }
        }
        #endregion
    }
}
