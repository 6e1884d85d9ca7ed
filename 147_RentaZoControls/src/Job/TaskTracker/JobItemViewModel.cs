/*
 * Holds the job result types and the handling for a result that is a file exported on the client.
 * IsResultOpenable marks a job as having such a result by comparing its stored result type name.
 * ClientExportViewResultHandler takes the result object and opens Explorer on the file, or warns
 * when the file is gone. ServerExportPerFileResult copies the fields of an ExportResult into a
 * plain class that needs no reference to the export interface.
 */
using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job.TaskTracker.ResultHandlers;
using RentaZo.Controls.WPF;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Controls.Job.TaskTracker
{
    public static class JobInfoExtensions
    {
        public static bool IsResultOpenable(this JobInfo jobInfo)
        {
            // Type.ToString gives the namespace-qualified name, so renaming or moving
            // ClientExportResult stops stored jobs from matching.
            return jobInfo.ResultType == typeof(JobResults.ClientExportResult).ToString();
        }

    }
}

namespace RentaZo.Controls.Job.TaskTracker.ResultHandlers
{
    public class ClientExportViewResultHandler : IJobResultHandler
    {
        public void HandleResult(object result, string serverUrl)
        {
            // Results of any other type fall through silently.
            var jobResult = result as JobResults.ClientExportResult;
            if (jobResult != null)
            {
                this.Handle(jobResult.PathToFile);
            }
        }

        private void Handle(string pathToFile)
        {

            // A missing file shows a warning box and Explorer is not started.
            if (!File.Exists(pathToFile))
            {
                MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("JobResultHandle.ClientExport.Warning"), RentaZoResourceManager.Instance.GetString("JobResultHandle.ClientExport.Warning.Caption"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // "/select," makes Explorer open the containing folder with the file highlighted; the
            // quotes keep a path with spaces as one argument.
            string args = "/select, \"" + pathToFile + "\"";
            System.Diagnostics.Process.Start("explorer.exe", args);
        }
    }
}

namespace RentaZo.Controls.Job.TaskTracker.JobResults
{
    [TaskTrackerPersistableJobResult]
    public class ClientExportResult
    {
        public string PathToFile;
    }

    [TaskTrackerPersistableJobResult]
    public class ServerExportResult
    {
        public ServerExportPerFileResult[] PerFileResults;
    }

    /// <summary>
    /// This class is a replica of the ExportResult interface.
    /// It is needed because an instance of this class needs to 
    /// be available in a separate AppDomain.
    /// </summary>
    public class ServerExportPerFileResult
    {
        public string DocumentName;
        public string ExportedFilePath;
        public ExportResult.ExportOutcomes Outcome;
        public string[] Warnings;

        public ServerExportPerFileResult()
        {
        }

        /// <summary>
        /// Copies the four fields; Warnings shares the same array reference as the source.
        /// </summary>
        public ServerExportPerFileResult(ExportResult er)
        {
            DocumentName = er.DocumentName;
            ExportedFilePath = er.ExportedFilePath;
            Outcome = er.Outcome;
            Warnings = er.Warnings;
        }
    }
}
