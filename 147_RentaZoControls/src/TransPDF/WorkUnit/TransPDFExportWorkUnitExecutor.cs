/*
 * Runs a persistent export work unit against the TransPDF service as a step-by-step state machine.
 * The source file is copied into the working directory and uploaded, a preview build is started
 * and polled, and Preview.pdf is downloaded. Each ProcessWorkUnit call performs at most one step
 * and records the next RentaZoStatus in the shared workUnitInfo, so progress carries over between
 * calls. A passed deadline ends the unit as timed out, and any exception ends it with the failure
 * status of the step that was running.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Controls.TransPDF.Client;
using RentaZo.Controls.WorkUnit.Util;
using RentaZo.Controls.WorkUnit.Ui;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    class TransPDFExportWorkUnitExecutor : WorkUnitExecutorBase<TransPDFExportPersistentWorkUnitInfo>
    {
        private readonly TransPDFExportPersistentWorkUnitInfo workUnitInfo;

        public TransPDFExportWorkUnitExecutor(TransPDFExportPersistentWorkUnitInfo workUnitInfo)
            : base(workUnitInfo)
        {
            this.workUnitInfo = workUnitInfo;
        }
        /// <summary>
        /// Stamps the submission time in UTC and always accepts the unit.
        /// </summary>
        public override bool PrepareForProcessing()
        {
            workUnitInfo.Submitted = DateTime.UtcNow;
            return true;
        }
        /// <summary>
        /// The deadline is checked before each step, so a unit that is still polling also times
        /// out. The result tells the caller whether any status was written on this call.
        /// </summary>
        public override ProcessResult ProcessWorkUnit(object state)
        {
            bool hasChanged = false;
            try
            {
                if (DateTime.UtcNow > workUnitInfo.Deadline)
                {
                    setStatus(TransPDFExportWorkUnitStatus.S10_TimeOut, ref hasChanged);
                    workUnitInfo.Status = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta.Statuses.Finished;
                    workUnitInfo.Finished = DateTime.Now.ToUniversalTime();
                }
                else
                {
                    runStateMachine(ref hasChanged);
                }
            }
            catch (Exception ex)
            {
                handleException(ex, ref hasChanged);
            }

            return hasChanged ? ProcessResult.ExecutedChanged : ProcessResult.ExecutedNoChange;
        }

        /// <summary>
        /// Every status write goes through here, which is what makes ProcessWorkUnit report
        /// ExecutedChanged.
        /// </summary>
        private void setStatus(TransPDFExportWorkUnitStatus status, ref bool hasChanged)
        {
            workUnitInfo.RentaZoStatus = status;
            hasChanged = true;
        }

        /// <summary>
        /// The next status is written only after the step's call returns, so when a step throws,
        /// RentaZoStatus still names that step for handleException. Statuses without a case,
        /// including S05 and the failure statuses, throw, and ProcessWorkUnit catches that
        /// exception like any other.
        /// </summary>
        private void runStateMachine(ref bool hasChanged)
        {
            switch (workUnitInfo.RentaZoStatus)
            {
                case TransPDFExportWorkUnitStatus.S00_NotStarted:
                    copySourceFile();
                    setStatus(TransPDFExportWorkUnitStatus.S01_Copied, ref hasChanged);
                    break;
                case TransPDFExportWorkUnitStatus.S01_Copied:
                    uploadFile();
                    setStatus(TransPDFExportWorkUnitStatus.S02_Uploaded, ref hasChanged);
                    break;
                case TransPDFExportWorkUnitStatus.S02_Uploaded:
                    buildPreviewPdfFile();
                    setStatus(TransPDFExportWorkUnitStatus.S03_BuildPreviewCalled, ref hasChanged);
                    break;
                case TransPDFExportWorkUnitStatus.S03_BuildPreviewCalled:                    
                    // While the preview is still building, no status is set and the unit stays in
                    // S03 for the next call.
                    if (pollStatus())
                    {
                        setStatus(TransPDFExportWorkUnitStatus.S04_PreviewBuilt, ref hasChanged);
                    }
                    break;
                case TransPDFExportWorkUnitStatus.S04_PreviewBuilt:
                    // finishJob already marks the unit Finished. S05 is written after it, so a
                    // failed download leaves S04 for handleException.
                    finishJob(ref hasChanged);
                    setStatus(TransPDFExportWorkUnitStatus.S05_PreviewResultDownloaded, ref hasChanged);
                    break;
                default:
                    throw new InvalidOperationException("We should not work on finished WorkUnits.");
            }
        }

        /// <summary>
        /// File.Copy without overwrite throws when the target already exists, which ends the unit
        /// as S06_CopyFailed.
        /// </summary>
        private void copySourceFile()
        {
            string targetPath = getTargetPath();
            File.Copy(workUnitInfo.SourceFile, targetPath);
        }

        /// <summary>
        /// The copy's name is fixed and keeps only the source extension, so every step finds the
        /// same file; for example, a source named report.xlf becomes SourceDocument.xlf in the
        /// working directory.
        /// </summary>
        private string getTargetPath()
        {
            string workingDirectory = workUnitInfo.GetWorkingDirectory();
            string sourceFileName = $"SourceDocument{Path.GetExtension(workUnitInfo.SourceFile)}";
            return Path.Combine(workingDirectory, sourceFileName);
        }

        /// <summary>
        /// Blocks on the task's Result, so a failure arrives wrapped in an AggregateException. The
        /// current TargetId is sent and then replaced by the one the service returns.
        /// </summary>
        private void uploadFile()
        {
            string targetPath = getTargetPath();
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                Task<UploadXliffResult> updateTask = client.UploadXliffAsync(targetPath, workUnitInfo.TransPDFData.TargetId, null);
                UploadXliffResult result = updateTask.Result;
                workUnitInfo.TransPDFData.TargetId = result.TargetId;
            }
        }

        private void buildPreviewPdfFile()
        {
            string targetPath = getTargetPath();
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                // The returned task id is what pollStatus checks later.
                workUnitInfo.TransPDFData.TaskId = client.BuildPreviewAndFinalPdf(workUnitInfo.TransPDFData.TargetId, false);
            }
        }

        /// <summary>
        /// Returns false without calling the service until NextPollTime is reached. After an
        /// unfinished check, WorkUnitHelper updates PollCounter and NextPollTime by reference on
        /// workUnitInfo.
        /// </summary>
        private bool pollStatus()
        {
            if (DateTime.UtcNow < workUnitInfo.NextPollTime)
            {
                return false;
            }

            if (checkIfTaskHasFinished())
            {
                return true;
            }

            WorkUnitHelper.SetNextPollTime(ref workUnitInfo.PollCounter, ref workUnitInfo.NextPollTime);
            return false;
        }

        private bool checkIfTaskHasFinished()
        {
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                ProgressInfo progressInfo = client.GetProgress(workUnitInfo.TransPDFData.TaskId);
                // A task counts as finished only when it is not busy and no time is left; either
                // condition alone keeps polling.
                if (!progressInfo.IsBusy && progressInfo.TimeLeft <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// outputFolder holds the path of the file Preview.pdf in the working directory. The client
        /// is destroyed and the path recorded only after the download returns.
        /// </summary>
        private void finishJob(ref bool hasChanged)
        {
            string workingDirectory = workUnitInfo.GetWorkingDirectory();
            string outputFolder = Path.Combine(workingDirectory, "Preview.pdf");
            downloadPreviewPdfFile(outputFolder);
            TransPDFDisposableClientFactory.Destroy(workUnitInfo.WorkUnitId);

            workUnitInfo.PreviewResultPath = outputFolder;
            workUnitInfo.Status = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta.Statuses.Finished;
            workUnitInfo.Finished = DateTime.Now.ToUniversalTime();
        }
        private void downloadPreviewPdfFile(string targetFile)
        {
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                client.DownloadPreviewOrFinalPdf(workUnitInfo.TransPDFData.TargetId, targetFile, false);
            }
        }

        /// <summary>
        /// Keeps the exception in serializable form and maps the running status to its failure
        /// status, so S02 and S03 both become S08. A status with no case keeps its value, and every
        /// path ends Finished and changed.
        /// </summary>
        private void handleException(Exception ex, ref bool hasChanged)
        {
            workUnitInfo.Exception = new XMLSerializableException(ex);
            switch (workUnitInfo.RentaZoStatus)
            {
                case TransPDFExportWorkUnitStatus.S00_NotStarted:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S06_CopyFailed;
                    break;
                case TransPDFExportWorkUnitStatus.S01_Copied:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S07_UploadFailed;
                    break;
                case TransPDFExportWorkUnitStatus.S02_Uploaded:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S08_PreviewBuildFailed;
                    break;
                case TransPDFExportWorkUnitStatus.S03_BuildPreviewCalled:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S08_PreviewBuildFailed;
                    break;
                case TransPDFExportWorkUnitStatus.S04_PreviewBuilt:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S09_PreviewDownloadFailed;
                    break;
                case TransPDFExportWorkUnitStatus.S05_PreviewResultDownloaded:
                    workUnitInfo.RentaZoStatus = TransPDFExportWorkUnitStatus.S09_PreviewDownloadFailed;
                    break;
            }

            workUnitInfo.Status = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta.Statuses.Finished;
            workUnitInfo.Finished = DateTime.Now.ToUniversalTime();
            hasChanged = true;
        }
    }
}
