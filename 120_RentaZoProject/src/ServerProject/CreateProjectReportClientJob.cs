/*
 * Lets the user choose report options and an .xlsx target path, then runs a job that has the
 * server build a project report and downloads it to that path. The static CreateProjectReport
 * shows the options dialog and then the save dialog, and builds and executes the job only if both
 * return OK. Progress has two global steps. startServerJob starts the report build on the server.
 * onFinished advances progress and downloads the file unless the job was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Utils;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Job;

namespace RentaZo.Project.ServerProject {
    class CreateProjectReportClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm> {
        private readonly CreateProjectReportRequest request;
        private readonly string targetFilePath;

        /// <summary>
        /// Dismissing either dialog with anything other than OK ends the method without starting a
        /// job, and the using blocks dispose both dialogs.
        /// </summary>
        public static void CreateProjectReport(Form owner, string serverUrl, List<Guid> projectGuids) {
            using (CreateProjectReportForm form = new CreateProjectReportForm()) {
                if (form.ShowDialog(owner) == DialogResult.OK) {
                    using (SaveFileDialog sfdTmx = new SaveFileDialog()) {
                        string initialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        sfdTmx.Filter = String.Format("{0} (*.xlsx)|*.xlsx", RentaZoResourceManager.Instance.GetString("CreateProjectReportClientJob.FileNameFilter"));
                        sfdTmx.FilterIndex = 1;
                        sfdTmx.DefaultExt = ".xlsx";
                        // The default name is the localized report name followed by today's date
                        // in yyyy-MM-dd form, so reports saved on different days get different
                        // default names.
                        sfdTmx.FileName = String.Format("{0}.{1}.xlsx", RentaZoResourceManager.Instance.GetString("CreateProjectReportClientJob.ReportFileName"), DateTime.Now.ToString("yyyy-MM-dd"));
                        if (sfdTmx.ShowDialog(owner) == DialogResult.OK) {
                            // The options form is still in scope here because its using block has
                            // not ended, so its two settings can be read into the request along
                            // with an array copy of the project GUIDs.
                            CreateProjectReportClientJob c = new CreateProjectReportClientJob(serverUrl, new CreateProjectReportRequest(projectGuids.ToArray(), form.IncludeImportInfo, form.SeparateLinesForMajorVersions), sfdTmx.FileName);
                            ClientJobExecuter.ExecuteWithProgressForm(c, owner, false, false);
                        }
                    }
                }
            }
        }

        public CreateProjectReportClientJob(string serverUrl, CreateProjectReportRequest request, string targetFilePath) : base(serverUrl, false) {
            this.request = request;
            this.targetFilePath = targetFilePath;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("CreateProjectReportClientJob.Description");
            // One step is for the server building the report and one is for the download, matching
            // the two increments in onFinished.
            JobInfo.MaxGlobalProgress = 2;
        }

        protected override Guid startServerJob() {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectReportClientJob.CreatingReportOnServer"));
            JobInfo.LogInfo(CommonProgressTexts.CanBeCancelled);
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.DialogBoxes).BeginCreateProjectReport(request);
        }

        protected override void onFinished() {
            // A cancelled job advances no progress and downloads nothing, so nothing is written to
            // targetFilePath.
            if (JobInfo.IsCancelled)
                return;

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.CanNotBeCancelled);

            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateProjectReportClientJob.DownloadingReport"));
            JobInfo.LogInfo(CommonProgressTexts.CanBeCancelled);
            // Passes serverUrl, the base's serverJobId and targetFilePath to the download, with
            // JobInfo for progress reporting.
            ClientUploaderDownloader.DownloadFile(serverUrl, serverJobId, targetFilePath, JobInfo, false);
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.CanNotBeCancelled);
        }
    }
}
