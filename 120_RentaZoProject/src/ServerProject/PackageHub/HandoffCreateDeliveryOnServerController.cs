/*
 * Runs a handoff delivery of the selected documents as a progress-form job, then lets the user
 * keep the result as a file. Execute validates the items, builds the default file name, runs DoJob
 * on the job thread and, for a SaveLocally result, copies the downloaded temp file to a path the
 * user picks. DoJob asks the server to start a delivery job and waits for it. It then either
 * checks a server-to-server result or downloads the delivery file, and finally advances the
 * delivery sequence. The handlers and dialogs pass their outcome only through Result, jobId and
 * deliveryFilePath, which Execute reads back after the job ends.
 */
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Common.Job;
using Bridarix.Utils.Delegates;
using RentaZo.Common.Remoting;
using RentaZo.Controls.WPF.Common;
using System.Windows;
using RentaZo.Common;
using System.Text;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.ServerProject.PackageHub
{
    class HandoffCreateDeliveryOnServerController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Outcome stored in Result. Done means the server-to-server delivery was fully accepted.
        /// SaveLocally means the delivery file sits in deliveryFilePath waiting for the save
        /// dialog. Cancel means nothing is kept.
        /// </summary>
        public enum JobResult
        {
            Done,
            SaveLocally,
            Cancel
        }      

        private readonly ServerProjectDocument projectDocument;
        private readonly Guid[] documentGuids;
        private readonly bool returnToPreviousActor;
        /// <summary>
        /// Captured once at construction from the server connection state; it decides both the
        /// request flag and which result handler DoJob uses.
        /// </summary>
        private readonly bool isOnlineDelivery;

        /// <summary>
        /// Temp file named in the constructor; downloadFile writes it on the job thread, and
        /// Execute copies and deletes it once the job has finished.
        /// </summary>
        private string deliveryFilePath;
        /// <summary>
        /// Server job id returned by BeginCreateDelivery; downloadFile needs it to fetch the bytes,
        /// so any download must come after DoJob has set it.
        /// </summary>
        private Guid jobId;
        private readonly Guid? packageIdToDeliver;

        public HandoffCreateDeliveryOnServerController(ServerProjectDocument projectDocument, Guid[] documentGuids, bool returnToPreviousActor, Guid? packageIdToDeliver)
        {
            this.projectDocument = projectDocument;
            this.documentGuids = documentGuids;
            this.returnToPreviousActor = returnToPreviousActor;
            this.isOnlineDelivery = projectDocument.ServerProjectInfo.IsServerToServerConnected;
            this.deliveryFilePath = TempPathHelper.GetTempFileNameC();
            this.packageIdToDeliver = packageIdToDeliver;
        }

        /// <summary>
        /// Takes the name, assignee and sequence from the package matching packageIdToDeliver, or
        /// from the master project info and the project creator when none matches; for example
        /// master name Proj, user u1 and sequence 3 give "Proj - u1 3.mqback".
        /// </summary>
        private static string GetReturnPackageDefaultName(ServerProjectDocument projectDocument, Guid? packageIdToDeliver)
        {
            var currentPackage = projectDocument.ServerProjectDetailedInfo.PackageDetails
                .OfType<ServerProjectHandoffPackageDetails>()
                .FirstOrDefault(p => p.PackageId == packageIdToDeliver);
            var masterProjectName = currentPackage?.MasterProjectName ?? projectDocument.ServerProjectDetailedInfo.MasterProjectInfo.MasterProjectName;
            var returningUserName = currentPackage?.AssignedTo ?? projectDocument.CreatedBy;
            var deliverySequence = currentPackage?.DeliverySequence ?? projectDocument.ServerProjectDetailedInfo.MasterProjectInfo.DeliverySequence;

            return String.Format("{0} - {1} {2}{3}", masterProjectName, returningUserName, deliverySequence, ".mqback");
        }

        public static bool Execute(Form owner, ServerProjectDocument projectDocument,
            Dictionary<Guid, ushort> documentGuidsAndAssignmentRoles, Guid? packageIdToDeliver)
        {
            // The checker can reject the selection, which ends Execute with false, and it also
            // supplies whether the delivery returns to the previous actor.
            ServerHandoffDeliveryChecker checker = new ServerHandoffDeliveryChecker(owner, documentGuidsAndAssignmentRoles, false);
            if (!checker.CheckDeliveryItems(
                    documentGuidsAndAssignmentRoles.Select(
                        d => new ServerHandoffDeliveryItem()
                        {
                            DocumentGuid = d.Key,
                            SegmentStatistics = projectDocument.ServerProjectDetailedInfo.Documents[d.Key].DocumentInfo.SegmentStatistics
                        }).ToList())
            )
            {
                return false;
            }

            // Computed before the job runs because DoJob increments the delivery sequence, so the
            // name carries the sequence number this delivery used.
            var defaultFileName = GetReturnPackageDefaultName(projectDocument, packageIdToDeliver);

            var controller = new HandoffCreateDeliveryOnServerController(projectDocument, documentGuidsAndAssignmentRoles.Select(d => d.Key).ToArray(),
                checker.ReturnToPreviousActor, packageIdToDeliver);
            // Blocks until the job has finished and yields the controller's Result; a null value
            // is treated as failure below.
            var jobResult = ClientJobExecuter.ExecuteWithProgressForm(controller, owner);

            try
            {
            if (jobResult == null)
                return false;
            switch ((JobResult)jobResult)
            {
                case JobResult.Done:
                    return true;
                // Reached for every offline delivery that downloaded without cancel, and after a
                // failed online delivery when the user chose to save locally.
                case JobResult.SaveLocally:
                    using (var saveDialog = new System.Windows.Forms.SaveFileDialog())
                    {
                        saveDialog.AddExtension = true;
                        saveDialog.DefaultExt = ".mqback";
                        saveDialog.Filter = String.Format("{0} (*{1})|*{1}", RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.FileTypeString"), ".mqback");
                        saveDialog.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                        saveDialog.OverwritePrompt = true;
                        saveDialog.FileName = defaultFileName;

                        string deliveryFilePath = controller.deliveryFilePath;
                        if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // Remembers the chosen folder so the next save dialog opens there.
                            UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(saveDialog.FileName);

                            // Overwrite is allowed because OverwritePrompt already made the user
                            // confirm replacing an existing file.
                            File.Copy(deliveryFilePath, saveDialog.FileName, true);
                            IOHelper.DeleteFileRetry(deliveryFilePath);
                            return true;
                        }
                        else
                        {
                            IOHelper.DeleteFileRetry(deliveryFilePath);
                            return false;
                        }
                    }
                default:
                    return false;
            }
            }
            finally
            {
                // Runs on every exit path, including Done, Cancel and exceptions from the copy, so
                // the temp file is removed even when the branches above did not delete it.
                IOHelper.DeleteFileRetry(controller.deliveryFilePath);
            }
        }

        public override void DoJob()
        {
            // Global progress starts at two steps and grows to four on a full run, one step added
            // after the server job and one before finishing.
            JobInfo.MaxGlobalProgress = 2;

            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.CreatingDelivery"));
            JobInfo.LogInfo(CommonProgressTexts.Working);
            IServerProjectManager projectManagerService = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.ChallengeIfNeeded);

            // Starts the delivery asynchronously on the server; the returned id identifies both
            // the job to wait for and the file to download later.
            jobId = projectManagerService.BeginCreateDelivery(new CreateHandoffDeliveryRequest(
                projectDocument.ServerProjectGuid,
                documentGuids,
                returnToPreviousActor,
                isOnlineDelivery,
                packageIdToDeliver
            ));

            // Waits on the job thread for the server job; its result object is what the handlers
            // test for null or cast.
            object result = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, projectDocument.ServerURLForServerProject, jobId);

            // A cancel during the wait skips result handling and leaves the delivery sequence
            // unchanged.
            if (JobInfo.IsCancelled)
            {
                Result = JobResult.Cancel;
                return;
            }

            JobInfo.MaxGlobalProgress++;

            if (isOnlineDelivery)
            {
                handleS2SResult(result);
            }
            else
            {
                handleResult(result);
            }

            // Reached after either handler returns, whether it set Done, SaveLocally or Cancel;
            // First throws if the package is not in the project details.
            if (packageIdToDeliver != null)
            {
                var pkg = projectDocument.ServerProjectDetailedInfo.PackageDetails.OfType<ServerProjectHandoffPackageDetails>().First(p => p.PackageId == packageIdToDeliver.Value);
                pkg.DeliverySequence += 1;
            }
            else
            {
                projectDocument.ServerProjectDetailedInfo.MasterProjectInfo.DeliverySequence += 1;
            }

            // done :)
            JobInfo.MaxGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);
        }

        /// <summary>
        /// Checks the server-to-server outcome from coarse to fine: no result or not delivered,
        /// then a content-level error, then any document not accepted. Only a fully accepted
        /// delivery sets Done; each failure opens a dialog that sets Cancel or SaveLocally.
        /// </summary>
        private void handleS2SResult(object result)
        {
            string deliveryDestinationUnavailableMessage = RentaZoResourceManager.Instance.GetTrickyString("HandoffCreateDeliveryOnServerController.Unavailable");
            if (result == null)
            {
                displaySimpleErrorGetUserAction(deliveryDestinationUnavailableMessage);
                return;
            }

            CreateHandoffDeliveryResult res = (CreateHandoffDeliveryResult)result;
            if (!res.DeliveredToServer)
            {
                displaySimpleErrorGetUserAction(deliveryDestinationUnavailableMessage);
                return;
            }
            else if (res.ServerDeliveryContent.Result != DeliveryResult.NoErrors)
            {
                displaySimpleErrorGetUserAction(res.ServerDeliveryContent.GetContentErrorMessage());
                return;
            }
            else if (res.ServerDeliveryContent.Documents.Any(d => d.Result != ServerDeliveryDocumentResult.Accepted))
            {
                displayDetailedErrorGetUserAction(res.ServerDeliveryContent.Documents);
                return;
            }

            Result = JobResult.Done;
        }

        /// <summary>
        /// Shows the failure reason inside the templated message, with the OK button labelled as
        /// saving locally and no details section.
        /// </summary>
        private void displaySimpleErrorGetUserAction(string message)
        {
            displayErrorDialog(new DetailedMessageDialogViewModel()
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Button.Cancel"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Button.SaveLocally"),
                Message = String.Format(RentaZoResourceManager.Instance.GetTrickyString("HandoffCreateDeliveryOnServerController.SimpleDialog.Message"), message),
                Caption = RentaZoResourceManager.Instance.GetTrickyString("HandoffCreateDeliveryOnServerController.SimpleDialog.Caption"),
                Details = null
            });
        }

        /// <summary>
        /// Collects one line per document that reports an error message and shows them in the
        /// details area; documents with an empty message add nothing.
        /// </summary>
        private void displayDetailedErrorGetUserAction(System.Collections.ObjectModel.ReadOnlyCollection<ServerDeliveryContentDocument> documents)
        {
            var sb = new StringBuilder();
            foreach (var d in documents)
            {
                var message = d.GetDocumentErrorMessage();
                if (!String.IsNullOrEmpty(message))
                {
                    sb.AppendLine(message);
                }
            }

            displayErrorDialog(new DetailedMessageDialogViewModel()
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Button.Cancel"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Button.SaveLocally"),
                Message = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Message"),
                Caption = RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.DetailedDialog.Caption"),
                Details = sb.ToString()
            });
        }

        private void displayErrorDialog(DetailedMessageDialogViewModel vm)
        {
            // The job runs off the UI thread, so the WPF dialog is shown synchronously on the
            // progress form's thread, with the progress form as its owner.
            InvokeHelper.SyncInvoke((Control)GuiContext.ProgressForm, () =>
            {
                DetailedMessageDialog dlg = new DetailedMessageDialog() { DataContext = vm };
                bool result = WpfWindowHelper.ShowDialog((Window)dlg, (Form)GuiContext.ProgressForm);
                // A false dialog result, from the Cancel button or from closing the dialog, means
                // Cancel; only the OK button leads to SaveLocally.
                if (!result)
                {
                    Result = JobResult.Cancel;
                    return;
                }

                Result = JobResult.SaveLocally;
            });
            // Downloads on the job thread after the dialog closes, so the progress form stays
            // responsive.
            if (Equals(Result, JobResult.SaveLocally))
            {
                // Fetches the file the failed server job produced so the user can save it by hand;
                // a cancel during the download replaces SaveLocally with Cancel.
                downloadFile(jobId);
                if (JobInfo.IsCancelled)
                    Result = JobResult.Cancel;
            }
        }

        /// <summary>
        /// Offline path: the server produced a delivery file that must be downloaded; a null result
        /// becomes Cancel without any download.
        /// </summary>
        private void handleResult(object result)
        {
            if (result == null)
            {                
                Result = JobResult.Cancel;
                return;
            }

            JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("HandoffCreateDeliveryOnServerController.Downloading"));
            JobInfo.LogInfo(CommonProgressTexts.Working);

            downloadFile(jobId);

            // SaveLocally makes Execute open the save dialog for the downloaded file.
            Result = JobInfo.IsCancelled ? JobResult.Cancel : JobResult.SaveLocally;
        }

        private void downloadFile(Guid jobId)
        {
            // FileMode.Create truncates any earlier content, so each download starts from an empty
            // file.
            using (System.IO.FileStream stream = new System.IO.FileStream(deliveryFilePath, FileMode.Create, FileAccess.Write))
            {
                // Each callback pulls the chunk at offset from the client job manager, writes it
                // at that same position and reports progress as offset against the total size. It
                // returns the number of bytes read for this chunk, and the second lambda reports
                // cancellation.
                UploaderDownloader.Download((buffer, getBytesSize, fileSize, offset) =>
                {
                    int count = ClientJobManager.Instance.GetBytes(jobId, out buffer, out fileSize, offset);
                    stream.Seek(offset, SeekOrigin.Begin);
                    stream.Write(buffer, 0, count);

                    JobInfo.MaxProgress = (int)fileSize;
                    JobInfo.CurrentProgress = (int)offset;

                    return count;
                },
                () => JobInfo.IsCancelled);
            }
        }
    }
}
