/*
 * Runs a persistent import work unit against the TransPDF service as a state machine, advanced one
 * step per ProcessWorkUnit call. The steps copy the PDF into the working directory, upload it with
 * two-letter language codes, start processing and poll, start an XLIFF build and poll again, then
 * download Result.xlf. State lives in workUnitInfo and its TransPDFData, which carry ids from one
 * step to the next. Processing waits while the document needs OCR that is not allowed, a passed
 * deadline ends the unit as S13_TimeOut, and any exception ends it with a failure status for that
 * step.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Controls.TransPDF.Client;
using RentaZo.Controls.WorkUnit.Util;
using RentaZo.Controls.WorkUnit.Ui;

using Bridarix.Utils;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    class TransPDFImportWorkUnitExecutor : WorkUnitExecutorBase<TransPDFImportPersistentWorkUnitInfo>
    {
        private readonly TransPDFImportPersistentWorkUnitInfo workUnitInfo;
        public TransPDFImportWorkUnitExecutor(TransPDFImportPersistentWorkUnitInfo workUnitInfo)
            : base(workUnitInfo) 
        { 
            this.workUnitInfo = workUnitInfo;
        }
        public override bool PrepareForProcessing()
        {
            workUnitInfo.Submitted = DateTime.UtcNow;
            return true;
        }
        /// <summary>
        /// A unit held at S02 waiting for OCR permission keeps returning ExecutedNoChange until
        /// AllowOcr is true or this deadline check ends it.
        /// </summary>
        public override ProcessResult ProcessWorkUnit(object state)
        {
            bool hasChanged = false;
            try
            {
                if (DateTime.UtcNow > workUnitInfo.Deadline)
                {
                    setStatus(TransPDFImportWorkUnitStatus.S13_TimeOut, ref hasChanged);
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

        private void setStatus(TransPDFImportWorkUnitStatus status, ref bool hasChanged)
        {
            workUnitInfo.RentaZoStatus = status;
            hasChanged = true;
        }

        /// <summary>
        /// Two phases poll the service: S03 waits for processing and S05 waits for the XLIFF build.
        /// Both use the same PollCounter and NextPollTime, so the second phase starts from the
        /// values the first one left.
        /// </summary>
        private void runStateMachine(ref bool hasChanged)
        {
            switch (workUnitInfo.RentaZoStatus)
            {
                case TransPDFImportWorkUnitStatus.S00_NotStarted:
                    copySourceFile();
                    setStatus(TransPDFImportWorkUnitStatus.S01_Copied, ref hasChanged);
                    break;
                case TransPDFImportWorkUnitStatus.S01_Copied:
                    uploadFile();
                    setStatus(TransPDFImportWorkUnitStatus.S02_Uploaded, ref hasChanged);
                    break;
                case TransPDFImportWorkUnitStatus.S02_Uploaded:
                    // False means OCR is needed but not allowed. The status stays S02 and the
                    // check repeats on the next call.
                    if (processPdfFile())
                    {
                        setStatus(TransPDFImportWorkUnitStatus.S03_CalledExport, ref hasChanged);
                    }
                    break;
                case TransPDFImportWorkUnitStatus.S03_CalledExport:
                    if (pollStatus())
                    {
                        setStatus(TransPDFImportWorkUnitStatus.S04_Exported, ref hasChanged);
                    }
                    break;
                case TransPDFImportWorkUnitStatus.S04_Exported:
                    buildXliffFile();
                    setStatus(TransPDFImportWorkUnitStatus.S05_CalledBuild, ref hasChanged);
                    break;
                case TransPDFImportWorkUnitStatus.S05_CalledBuild:
                    if (pollStatus())
                    {
                        setStatus(TransPDFImportWorkUnitStatus.S06_Built, ref hasChanged);
                    }
                    break;
                case TransPDFImportWorkUnitStatus.S06_Built:
                    // finishJob marks the unit Finished, and S07 is written only after the
                    // download succeeded.
                    finishJob();
                    setStatus(TransPDFImportWorkUnitStatus.S07_ResultDownloaded, ref hasChanged);
                    break;
                default:
                    throw new InvalidOperationException("We should not work on finished WorkUnits.");
            }
        }

        /// <summary>
        /// Throws an IOException if a SourceDocument file with that extension already exists in the
        /// working directory, which ends the unit as S08_CopyFailed.
        /// </summary>
        private void copySourceFile()
        {
            string targetPath = getTargetPath();
            File.Copy(workUnitInfo.SourceFile, targetPath);
        }

        /// <summary>
        /// Example: a SourceFile named scan.pdf gives SourceDocument.pdf inside the working
        /// directory. The copy and the upload both rely on this same path.
        /// </summary>
        private string getTargetPath()
        {
            string workingDirectory = workUnitInfo.GetWorkingDirectory();
            string sourceFileName = $"SourceDocument{Path.GetExtension(workUnitInfo.SourceFile)}";
            return Path.Combine(workingDirectory, sourceFileName);
        }
        /// <summary>
        /// Language codes are converted from three-letter to two-letter form, and the source file
        /// name is sent along. Waiting on Result wraps any failure in an AggregateException, which
        /// handleException inspects for a quota error. The OCR need and the TargetId returned here
        /// drive the later steps.
        /// </summary>
        private void uploadFile()
        {
            string targetPath = getTargetPath();
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                Task<UploadPdfResult> updateTask = client.UploadPdfAsync(targetPath,
                    RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(workUnitInfo.SourceLangCode),
                    RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(workUnitInfo.TargetLangCode),
                    Path.GetFileName(workUnitInfo.SourceFile));
                UploadPdfResult result = updateTask.Result;
                workUnitInfo.DoesDocumentNeedOcr = result.DoesDocNeedOcr;
                workUnitInfo.TransPDFData.TargetId = result.TargetId;
            }
        }

        /// <summary>
        /// Example: with DoesDocumentNeedOcr true and AllowOcr false, this returns false without
        /// any call. With AllowOcr true, processing starts with OCR enabled and its task id is kept
        /// for polling.
        /// </summary>
        private bool processPdfFile()
        {
            if (workUnitInfo.DoesDocumentNeedOcr && !workUnitInfo.AllowOcr)
            {
                return false;
            }

            string targetPath = getTargetPath();
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                workUnitInfo.TransPDFData.TaskId = client.ProcessPdf(workUnitInfo.TransPDFData.TargetId, workUnitInfo.AllowOcr);
            }

            return true;
        }

        /// <summary>
        /// Returns false without a service call before NextPollTime. After an unfinished check,
        /// WorkUnitHelper advances PollCounter and NextPollTime by reference.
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
                // Finished means not busy and no time left, so a task that is idle but still
                // reports time left keeps being polled.
                if (!progressInfo.IsBusy && progressInfo.TimeLeft <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For an OCR document, TargetId is first replaced by the id of the OCR result, so both the
        /// build and the later download use that id.
        /// </summary>
        private void buildXliffFile()
        {
            string targetPath = getTargetPath();
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                if (workUnitInfo.DoesDocumentNeedOcr)
                {
                    workUnitInfo.TransPDFData.TargetId = client.GetOcrDocId(workUnitInfo.TransPDFData.TargetId);
                }
                workUnitInfo.TransPDFData.TaskId = client.BuildXliff(workUnitInfo.TransPDFData.TargetId);
            }
        }

        /// <summary>
        /// outputFolder holds the path of Result.xlf in the working directory. The client is
        /// destroyed and the path recorded only after the download returns.
        /// </summary>
        private void finishJob()
        {
            string workingDirectory = workUnitInfo.GetWorkingDirectory();
            string outputFolder = Path.Combine(workingDirectory, "Result.xlf");
            downloadXliffFile(outputFolder);
            TransPDFDisposableClientFactory.Destroy(workUnitInfo.WorkUnitId);

            workUnitInfo.ResultFilename = outputFolder;
            workUnitInfo.Status = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta.Statuses.Finished;
            workUnitInfo.Finished = DateTime.Now.ToUniversalTime();
        }

        private void downloadXliffFile(string targetFile)
        {
            using (var disposableClient = TransPDFDisposableClientFactory.Create(workUnitInfo.WorkUnitId))
            {
                TransPDFClient client = disposableClient.Client;
                client.DownloadXliff(workUnitInfo.TransPDFData.TargetId, targetFile);
            }
        }

        /// <summary>
        /// Stores the exception in serializable form and maps the running status to a failure
        /// status: S02 and S03 both become S10_ExportFailed, and S04 and S05 both become
        /// S11_BuildFailed. Statuses without a case, such as S07 or a failure status, keep their
        /// value, and every path ends Finished and changed.
        /// </summary>
        private void handleException(Exception ex, ref bool hasChanged)
        {
            workUnitInfo.Exception = new XMLSerializableException(ex);
            switch (workUnitInfo.RentaZoStatus)
            {
                case TransPDFImportWorkUnitStatus.S00_NotStarted:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S08_CopyFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S01_Copied:
                    // The upload waits on Result, so the service's exception is the InnerException
                    // of the AggregateException. Only an upload failure can set the quota flag.
                    workUnitInfo.TransPDFData.IsQuotaExceeded = ex.InnerException is TransPDFQuotaExceededException;
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S09_UploadFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S02_Uploaded:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S10_ExportFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S03_CalledExport:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S10_ExportFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S04_Exported:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S11_BuildFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S05_CalledBuild:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S11_BuildFailed;
                    break;
                case TransPDFImportWorkUnitStatus.S06_Built:
                    workUnitInfo.RentaZoStatus = TransPDFImportWorkUnitStatus.S12_DownloadFailed;
                    break;
            }

            workUnitInfo.Status = RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitMeta.Statuses.Finished;
            workUnitInfo.Finished = DateTime.Now.ToUniversalTime();
            hasChanged = true;
        }
    }
}
