/*
 * Exports the differences between minor versions of a server-hosted document as a Word file, with
 * the work running behind a delayed progress form. A request carrying the project, document and
 * version numbers starts a server job. The client job manager registers that job and polls it
 * every half second until it finishes or the user cancels, and job progress events move the
 * progress bar. When the job is done, its result bytes are pulled through the job manager in
 * chunks and written into the target file by offset. Overall progress has two steps: the job
 * finishing, then the download finishing.
 */
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Versioning;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace RentaZo.Translation
{
    public static class DocxDiffExporterHelper
    {
        public static void ExportChangesOnServer(string filePath, int majorVersion, int minorBegin, int minorEnd, Guid documentGuid, Guid projectGuid, string serverURLForServerProject, Form form)
        {
            var progressForm = new DelayedProgressForm(form, RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.ExportDifferenceAsWordFile.Description"));
            // The overall maximum of 2 matches the two phases, server job and download, marked at
            // 1 and 2 further down.
            progressForm.Do(delegate
            {
                progressForm.ProgressForm.SafeSetMaxProgressForAll(2);
                DocxDiffExportRequest req = new DocxDiffExportRequest();
                req.ProjectGuid = projectGuid;
                req.DocumentGuid = documentGuid;
                req.MajorVersion = majorVersion;
                req.MinorBegin = minorBegin;
                req.MinorEnd = minorEnd;
                IServerDocumentManager rptMgr = RemotingObjectFactory.GetServerDocumentManager(serverURLForServerProject, RemotingGuiBehavior.NoGuiOnError);
                Guid jobId = rptMgr.BeginExportDifferencesAsDocx(req);
                ClientJobManager.Instance.RegisterServerJob(serverURLForServerProject, jobId, false);

                ClientJobManager.JobChangedDelegate f = delegate(JobInfo info)
                {
                    progressForm.ProgressForm.SafeSetProgressesAndMaxProgress(info.MaxProgress, info.CurrentProgress);
                };
                ClientJobManager.Instance.SubsribeToJobChange(jobId, f);
                try
                {
                    // Polling ends as soon as the user cancels; the server job is then cancelled
                    // and the download is skipped.
                    while (!ClientJobManager.Instance.GetIsJobFinished(jobId) && !progressForm.Cancelled)
                    {
                        Thread.Sleep(500);
                    }
                    if (progressForm.Cancelled)
                    {
                        ClientJobManager.Instance.CancelJob(jobId);
                        return;
                    }
                }
                finally
                {
                    // EndJob runs after a normal finish and also when an exception leaves the
                    // loop, but not after a cancel, where CancelJob has already been called.
                    if (!progressForm.Cancelled)
                    {
                        ClientJobManager.Instance.EndJob(jobId);
                    }
                }

                progressForm.ProgressForm.SafeSetProgressForAll(1);
                progressForm.ProgressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.ExportDifferenceAsWordFile.Downloading"));

                using (FileStream stream = File.Create(filePath))
                {
                    UploaderDownloader.Download(
                        delegate(byte[] buffer, int getBytesSize, long fileSize, long offset)
                        {
                            // Each chunk is written at the same file offset it was read from, so
                            // the seek places chunks by position.
                            int readBytesSize = ClientJobManager.Instance.GetBytes(jobId, out buffer, out fileSize, offset);
                            stream.Seek(offset, SeekOrigin.Begin);
                            stream.Write(buffer, 0, readBytesSize);
                            progressForm.ProgressForm.SafeSetProgressesAndMaxProgress((int)fileSize, (int)offset);
                            return readBytesSize;
                        },
                        () => false);
                }
                progressForm.ProgressForm.SafeSetProgressForAll(2);
            });
        }
    }
}
