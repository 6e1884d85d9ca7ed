/*
 * Imports TBX termbase files into a server termbase by parsing them on the client, packing the
 * parsed entries into a local zip file and handing that zip to the server. DoJob runs three stages
 * in order. First, doImport lets the base importer parse the files while AddEntry batches the
 * entries and serializeEntries writes each batch as one zip entry. Then uploadTemporaryFile sends
 * the zip, and processUploadedFileOnServer starts the server-side import and waits for it. The
 * tbEntries buffer, the running tbEntriesAdded count and the open localTempZip stream are shared
 * by these methods, so localTempZip must be open before parsing starts.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Models;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using ProtoBuf;

#endregion

namespace RentaZo.Project.ServerProject.WorldserverPackage
{
    class RemoteTBXImportJob : TBXImporter<IGuiContext>
    {
        /// <summary>
        /// Buffer of parsed entries not yet written to the zip; it is emptied after every batch.
        /// </summary>
        private readonly List<TBEntry> tbEntries = new List<TBEntry>();
        private string localTempFile;
        private ZipOutputStream localTempZip;
        private readonly string serverAddress;

        /// <summary>
        /// Running total of all entries added, never reset; it names each zip entry and decides
        /// whether anything is uploaded.
        /// </summary>
        private int tbEntriesAdded;


        public RemoteTBXImportJob(
            TBGlobalInfo tbInfo,
            TBXImportOptions options,
            string filePath,
            string serverAddress)
            : base(tbInfo, options, filePath)
        {
            this.serverAddress = serverAddress;
        }

        public override void DoJob()
        {
            // There is one global progress step per stage: parse, upload and server processing.
            JobInfo.MaxGlobalProgress = 3;
            JobInfo.CurrentGlobalProgress = 0;
            try
            {
                localTempFile = TempPathHelper.GetTempFileNameC(null);

                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TB.Import.ParsingTBX"));
                doImport();
                JobInfo.CurrentGlobalProgress++;

                // With no parsed entries, the upload and server steps are skipped entirely.
                if (tbEntriesAdded <= 0)
                {
                    return;
                }

                if (JobInfo.IsCancelled)
                {
                    return;
                }

                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TB.Import.Uploading"));
                uploadTemporaryFile();
                JobInfo.CurrentGlobalProgress++;

                if (JobInfo.IsCancelled)
                {
                    return;
                }

                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("TB.Import.ProcessingOnServer"));
                processUploadedFileOnServer();
                JobInfo.CurrentGlobalProgress++;
            }
            catch (Exception e)
            {
                // Failures are logged rather than rethrown, so the caller sees the job end with an
                // error message instead of an exception.
                JobInfo.LogError(RentaZoResourceManager.Instance.GetString("TB.Import.Failure") + " " + e.Message);
            }
            finally
            {
                // The temporary zip is deleted on every exit path, including the early returns and
                // after an error.
                if (File.Exists(localTempFile))
                {
                    File.Delete(localTempFile);
                }
            }
        }

        protected override void AddEntry(TBEntry entry)
        {
            tbEntries.Add(entry);
            tbEntriesAdded++;

            // Count reaches Capacity only when the list is full. A new List first gets capacity 4
            // and Clear keeps that capacity, so a batch is written after every fourth added entry.
            if (tbEntries.Count >= tbEntries.Capacity)
            {
                serializeEntries();
            }
        }

        protected override void AddLanguagesToTBBeforeImport(List<string> newLangs)
        {
            // No client-side operation is needed.
        }

        protected override TBGlobalInfo CreateTB(TBCreateInfo createInfo)
        {
            throw new NotImplementedException("Not used here.");
        }

        protected override TBGlobalInfo UpdateTBMetaDefinitions(TBMetaDefinitionData metaDefinitions)
        {
            throw new NotImplementedException("Not used here.");
        }
        
        /// <summary>
        /// Copies the server job's step progress into this job, so the client shows the server's
        /// progress.
        /// </summary>
        private void serverJobStatusChanged(JobInfo serverJobInfo)
        {
            JobInfo.MaxProgress = serverJobInfo.MaxProgress;
            JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
        }

        private void doImport()
        {
            string tempDirectory;
            using (TempPathHelper.GetTempFolderForScope(out tempDirectory))
            {
                var newFilePaths = new List<string>();
                foreach (string path in FilePaths)
                {
                    // Copies each input into a temporary folder that exists only for this scope
                    // and points FilePaths at the copies, so parsing reads them; the copies are
                    // deleted when the scope ends.
                    string newPath = Path.Combine(tempDirectory, Path.GetFileName(path));
                    File.Copy(path, newPath);
                    newFilePaths.Add(newPath);
                }

                FilePaths = newFilePaths;

                if (JobInfo.IsCancelled)
                {
                    return;
                }

                // localTempZip is assigned here because AddEntry, called while ImportIntoTB
                // parses, writes its batches through that field.
                using (FileStream tempZipFile = new FileStream(localTempFile, FileMode.Create, FileAccess.Write))
                using (ZipOutputStream zipOutputStream = localTempZip = new ZipOutputStream(tempZipFile))
                {
                    // Zip64 is turned off and the highest compression level, 9, is used.
                    localTempZip.UseZip64 = UseZip64.Off;
                    localTempZip.SetLevel(9);
                    Prepare();
                    ImportIntoTB();
                    // Writes the last, partly filled batch before the zip is finished; for
                    // example, with 10 entries the zip holds entries named "4", "8" and "10".
                    if (tbEntries.Count > 0)
                    {
                        serializeEntries();
                    }
                    localTempZip.Flush();
                    localTempZip.Finish();
                    localTempZip.Close();
                }
            }
        }

        private void processUploadedFileOnServer()
        {
            var serversManager = RemotingObjectFactory.GetServerTermbaseManager(serverAddress);
            // The server job is tied to the termbase guid and to this job's id, the same id under
            // which the file was uploaded.
            var serverJobId = serversManager.BeginImportFromZip(tbInfo.Guid, JobInfo.JobId);
            ClientJobManager.Instance.RegisterServerJob(serverAddress, serverJobId, false);
            ClientJobManager.Instance.SubsribeToJobChange(serverJobId, serverJobStatusChanged);

            HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
            try
            {
                // Polls every 500 ms until the server reports the job finished or this job is
                // cancelled.
                while (!ClientJobManager.Instance.GetIsJobFinished(serverJobId) && !JobInfo.IsCancelled)
                {
                    Thread.Sleep(500);
                }

                if (JobInfo.IsCancelled)
                {
                    ClientJobManager.Instance.CancelJob(serverJobId);
                }
            }
            finally
            {
                // The change subscription is removed only when the job was not cancelled; the
                // heavy-resource report is cleared in every case.
                if (!JobInfo.IsCancelled)
                {
                    ClientJobManager.Instance.UnsubscribeFromJobChange(serverJobId, serverJobStatusChanged);
                }

                HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, false);
            }
        }

        private void serializeEntries()
        {
            // Each zip entry is named after the running total of entries added so far, which keeps
            // the entry names unique and increasing.
            localTempZip.PutNextEntry(new ZipEntry(tbEntriesAdded.ToString()));

            // Servers at or above the checked minimum version receive a protobuf-serialized list
            // of DTOs; older servers receive the entry list through BinaryFormatter.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(
                ServerMinVersions.EliminateBinaryFormatterPart11_6,
                serverAddress))
            {
                Serializer.Serialize(localTempZip, tbEntries
                    .Select(x => x.ToDto())
                    .ToList());
            }
            else
            {
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Serialize(localTempZip, tbEntries);
            }

            tbEntries.Clear();
        }

        private void uploadTemporaryFile()
        {
            ClientUploaderDownloader.UploadFile(serverAddress, JobInfo.JobId, localTempFile, JobInfo, false);
        }
    }
}
