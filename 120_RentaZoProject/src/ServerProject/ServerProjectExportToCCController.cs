/*
 * Returns documents of a server project to its content source as a job that waits on server-side
 * jobs. On servers at version 7.0.63 or later, it first has the server check the selected
 * documents. If any come back empty or with errors, it asks the user how to handle them before
 * sending, and cancelling that dialog aborts the job before anything is sent. Older servers get
 * the plain send with only the document GUIDs. Each server job is registered with the embedded
 * executer and waited on before the next step.
 */
using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Project;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;
using RentaZo.Project.Dialogs;
using RentaZo.Security;

namespace RentaZo.Project.ServerProject
{
    public class ServerProjectExportToCCController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        //still need a server url because we need to check for its version (dependent on whether we should show the dialog with warnings or not)
        private readonly Guid serverProjectGuid;
        private readonly Guid[] documentGuids;
        private readonly string serverUrl;

        public ServerProjectExportToCCController(string serverUrl, Guid serverProjectGuid, Guid[] documentGuids)
        {
            this.serverProjectGuid = serverProjectGuid;
            this.documentGuids = documentGuids;
            this.serverUrl = serverUrl;
            jobInfo.Description = RentaZoResourceManager.Instance.GetString("ExportToContentSource.Description");
        }

        public override void DoJob()
        {
            IServerProjectManager pm = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.DialogBoxes);

            //check whether the server supports Documnet checks
            if (ClientSessionManager.Instance.IsServerVersionMinimum(new Activator.Common.RentaZoVersion(7, 0, 63), serverUrl)) {
                Guid serverJobGuid = pm.BeginCheckDocumentsBeforeExport(serverProjectGuid, documentGuids);
                // The check job's result is cast to ExportDocumentCheckResult, which supplies the
                // counts of empty and faulty documents.
                ExportDocumentCheckResult checkResult = (ExportDocumentCheckResult)ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobGuid, false, true, false);
                // The repair options stay at their defaults unless the dialog below is shown and
                // confirmed.
                ReturnToContentSourceParams returnParams = new ReturnToContentSourceParams { DocumentGuids = documentGuids };

                // Example: 0 empty and 0 errors skips the dialog and sends with the defaults,
                // while 1 empty and 0 errors shows it.
                if (checkResult.Empty + checkResult.Errors > 0) {
                    using (ExportUnfinishedDocumentForm exportDlg = new ExportUnfinishedDocumentForm()) {
                        exportDlg.IsResolveErrorsRadioButtonVisible = false;
                        // DoJob runs off the GUI thread, so the dialog is shown through the helper
                        // using GuiContext.
                        DialogResult result = GuiContextHelper.ShowDialogFromBackgroundThread(GuiContext, exportDlg);
                        // Any result other than OK returns before the send job starts, so no
                        // documents are exported.
                        if (result != DialogResult.OK)
                            return;

                        // The three choices the user made in the dialog are copied into the send
                        // parameters.
                        returnParams.CopySourceToEmptyTarget = exportDlg.ExportBehavior.CopySourceToEmptyTarget;
                        returnParams.FixFaultyTargetsByAddingMissingTags = exportDlg.ExportBehavior.FixFaultyTargetsByAddingMissingTags;
                        returnParams.RevertFaultyTargetsToSource = exportDlg.ExportBehavior.RevertFaultyTargetsToSource;
                    }
                }

                Guid serverJobGuid2 = pm.BeginSendDocumentsToContentSource(serverProjectGuid, returnParams);
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobGuid2, false, true, true);
            } else {
                // The old returning without values.
                Guid serverJobGuid = pm.BeginSendDocumentsToContentSource(serverProjectGuid, documentGuids);
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, serverJobGuid, false, true, true);
            }
        }
    }
}
