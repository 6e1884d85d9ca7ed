using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Bridarix.Utils.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common.Job;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Exports a resource's entries into a zip, batchSizeOfExport entries a zip entry, in the form that
    /// ResourceImporterFromZip reads back (a binary-formatted List or a compact array). Without a file name the
    /// file is named after the job's id.
    /// </summary>
    public abstract class ResourceExporterToZip<T> : JobBase
    {
        public const int batchSizeOfExport = 1000;

        protected bool compactSerialize;
        protected int allEntryCount;
        protected string filePathToExportTo;
        private IJobInfoProvider masterJobInfo;
        private bool finishedExport;

        public event EventHandler ResourceReleased;
        public event EventHandler DisposeEvent;

        public virtual bool UsesBinaryFormatter => !compactSerialize;

        public ResourceExporterToZip(string folderToExportTo, string fileName, bool compactSerialize, IJobInfoProvider masterJobInfo)
            : base(null)
        {
            if (string.IsNullOrEmpty(folderToExportTo))
                throw new ArgumentNullException("folderToExportTo");
            this.filePathToExportTo = Path.Combine(folderToExportTo, string.IsNullOrEmpty(fileName) ? JobInfo.JobId.ToString() : fileName);
            this.compactSerialize = compactSerialize;
            this.masterJobInfo = masterJobInfo;
        }

        protected abstract void initResource();

        protected abstract bool hasMoreEntries();

        protected abstract T getNextEntry();

        protected abstract void disposeResource();

        protected virtual void onExportFinished()
        {
        }

        public override void DoJob()
        {
            finishedExport = false;
            try
            {
                initResource();
                JobInfo.MaxProgress = allEntryCount;
                JobInfo.CurrentProgress = 0;
                if (masterJobInfo != null)
                {
                    masterJobInfo.JobInfo.MaxProgress = allEntryCount;
                    masterJobInfo.JobInfo.CurrentProgress = 0;
                }
                using (ZipOutputStream zip = new ZipOutputStream(new FileStream(filePathToExportTo, FileMode.Create, FileAccess.Write)))
                {
                    List<T> batch = new List<T>(batchSizeOfExport);
                    int zipEntryIdx = 0;
                    while (hasMoreEntries())
                    {
                        if (JobInfo.IsCancelled || (masterJobInfo != null && masterJobInfo.JobInfo.IsCancelled))
                            return;
                        UpdateResourceLastUsedTime();
                        batch.Add(getNextEntry());
                        JobInfo.CurrentProgress++;
                        if (masterJobInfo != null)
                            masterJobInfo.JobInfo.CurrentProgress++;
                        if (batch.Count == batchSizeOfExport || !hasMoreEntries())
                        {
                            zip.PutNextEntry(new ZipEntry((zipEntryIdx++).ToString()));
                            SaveEntryList(zip, batch);
                            zip.CloseEntry();
                            batch = new List<T>(batchSizeOfExport);
                        }
                    }
                    zip.Finish();
                }
                finishedExport = true;
                onExportFinished();
            }
            finally
            {
                disposeResource();
            }
        }

        /// <summary>
        /// Writes one batch into the zip's current entry.
        /// </summary>
        protected virtual void SaveEntryList(ZipOutputStream zip, List<T> list)
        {
            if (!compactSerialize)
            {
                new BinaryFormatter().Serialize(zip, list);
                return;
            }
            byte[] bytes = ByteBuffer.CompactSaveArrayAndGetBytes(list);
            zip.Write(bytes, 0, bytes.Length);
        }

        protected override void doDispose()
        {
            // A file left by an export that did not finish is deleted.
            if (!finishedExport && File.Exists(filePathToExportTo))
            {
                try
                {
                    File.Delete(filePathToExportTo);
                }
                catch
                { }
            }
            ResourceReleased?.Invoke(this, EventArgs.Empty);
            DisposeEvent?.Invoke(this, null);
        }
    }
}
