/*
 * Lets the user pick a handoff file with the .mqback extension, uploads it to the server and has
 * the server deliver it into the given project, reporting the outcome in the job log. The static
 * Execute shows the file dialog and, on OK, builds a controller and hands it to ClientJobExecuter
 * with a progress form. DoJob then runs two phases in order. The upload phase stores the file
 * under a freshly generated Guid, and the processing phase passes that same Guid to
 * BeginProcessDelivery, waits for the server job and turns its result into log entries.
 */
using System;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common;
using RentaZo.Controls.Job;
using static RentaZo.Controls.RemotingObjectFactory;
using RentaZo.Controls.Utils;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.ServerProject.PackageHub
{
    class PackageDeliveryController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Returns true whenever the user confirmed a file and the job was run, and false only when
        /// the dialog was cancelled; the delivery outcome itself appears only in the job log, not
        /// in this value.
        /// </summary>
        public static bool Execute(Form ownerForm, String serverUrl, Guid projectGuid)
        {
            bool success;

            using (OpenFileDialog openDlg = new OpenFileDialog())
            {
                openDlg.CheckFileExists = true;
                // With the extension literal below, the filter reads "<localized type name>
                // (*.mqback)|*.mqback", so only that extension is offered.
                openDlg.Filter = string.Format("{0} (*{1})|*{1}", 
                    RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.FileTypeString"), 
                    ".mqback");
                openDlg.InitialDirectory = UserApplicationData.Instance.DocumentPath;

                if (openDlg.ShowDialog() == DialogResult.OK)
                {
                    PackageDeliveryController controller = new PackageDeliveryController(
                        serverUrl, projectGuid, 
                        openDlg.FileName);

                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(controller, ownerForm);
                    success = true;
                }
                else success = false;
            }

            return success;
        }

        private readonly string serverUrl;
        private readonly Guid projectGuid;
        private readonly string path;

        public PackageDeliveryController(string serverUrl, Guid projectGuid, string path)
        {
            this.serverUrl = serverUrl;
            this.projectGuid = projectGuid;
            this.path = path;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("PackageDeliveryController.Description");
            // One unit per phase: the upload brings both counters to 1 of 2, and processing brings
            // them to 2 of 2.
            JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = 2;
        }

        public override void DoJob()
        {
            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.Server.UploadingPackage"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);
            Guid jobGuid = Guid.NewGuid();
            // The new Guid identifies this upload and is passed unchanged to BeginProcessDelivery
            // below, which is how the processing request refers to the uploaded file.
            ClientUploaderDownloader.UploadFile(serverUrl, jobGuid, path, JobInfo, false);
            JobInfo.CurrentProgress++;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);

            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.Server.ProcessingPackage"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);
            Guid beginGuid = RemotingObjectFactory.GetServerProjectManager(serverUrl).BeginProcessDelivery(projectGuid, jobGuid);
            // Waits for the server job started by BeginProcessDelivery and casts its result; the
            // three false flags are passed through as they stand.
            var content = (ServerDeliveryContent)ClientJobExecuterForEmbedded.
                RegisterServerJobAndWaitForFinish(this, serverUrl, beginGuid, false, false, false);

            // Each of the three package-level failures logs one error and skips the per-document
            // check; any other result walks the documents.
            if (content.Result == DeliveryResult.InvalidPackage)
            {
                JobInfo.LogErrorLocalized(ExceptionMessageSources.ManualDialogTexts, "DeliverDocuments.Handoff.ServerResult.FailedInvalidPackage");
            }
            else if (content.Result == DeliveryResult.PartialError)
            {
                JobInfo.LogErrorLocalized(ExceptionMessageSources.ManualDialogTexts, "DeliverDocuments.Handoff.ServerResult.FailedPartialDelivery");
            }
            else if (content.Result == DeliveryResult.WrongProject)
            {
                JobInfo.LogErrorLocalized(ExceptionMessageSources.ManualDialogTexts, "DeliverDocuments.Handoff.ServerResult.FailedWrongProject");
            }
            else
            {
                foreach (ServerDeliveryContentDocument doc in content.Documents)
                {
                    // Only InvalidContent and NotAssigned produce an error, naming the document;
                    // other document results log nothing.
                    if (doc.Result == ServerDeliveryDocumentResult.InvalidContent)
                    {
                        JobInfo.LogErrorLocalized(ExceptionMessageSources.ManualDialogTexts, "DeliverDocuments.Handoff.ServerResult.InvalidContent", doc.DocumentName);
                    }
                    else if (doc.Result == ServerDeliveryDocumentResult.NotAssigned)
                    {
                        JobInfo.LogErrorLocalized(ExceptionMessageSources.ManualDialogTexts, "DeliverDocuments.Handoff.ServerResult.NoLongerAssigned", doc.DocumentName);
                    }
                }
            }

            // Reached on every branch, so the job ends at full progress with a Done entry even
            // when errors were logged above.
            JobInfo.CurrentProgress++;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
       }
    }
}
