/*
 * Delivers a batch of online translation documents of a server project back to the server, running
 * as a multi-file job with a progress form through MultiFileAsyncProcessingBase. The constructor
 * validates the whole batch and obtains a server document manager. processFile then handles one
 * document at a time: it synchronizes the document from the server, reports a localized message
 * through ProcessingNoncriticalException if the document was unassigned, removed or reimported
 * there, checks that segments are confirmed (and proofread when the user is a proofreader), and
 * calls DeliverDocument, storing the returned workflow status. Progress counts two steps per
 * document, and the stage2 field records which half the current document has reached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Framework;
using RentaZo.Networking.Common;

using TranslationEnvironment = RentaZo.TranslationEnvironment.TranslationEnvironment;
using TAlign = RentaZo.Alignment;
using RentaZo.Termbase;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using IServerDocumentManager = RentaZo.Networking.Common.ServerProject.IServerDocumentManager;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

namespace RentaZo.Project
{
    public class DeliverOnlineDocumentsController : MultiFileAsyncProcessingBase<TranslationDocInfo>
    {
        /// <summary>
        /// Builds the controller, whose constructor throws before any processing starts if
        /// validation fails, and then runs it.
        /// </summary>
        public static void ExecuteDeliverDocuments(
            Form owner,
            IEnumerable<TranslationDocInfo> documents, ProjectDocument projectDoc)
        {
            DeliverOnlineDocumentsController AC = new DeliverOnlineDocumentsController(owner, documents, projectDoc);
            AC.run();
        }


        ProjectDocument projectDocument;
        IServerDocumentManager serverDocManager;

        public DeliverOnlineDocumentsController(Form owner, IEnumerable<TranslationDocInfo> documents, ProjectDocument projectDoc)
            : base(owner)
        {
            // Copies the input so the processed list does not change if the caller's collection
            // does afterwards.
            items = new List<TranslationDocInfo>(documents);
            projectDocument = projectDoc;

            // Checked up front so the whole batch is rejected before any progress is shown.
            // The current online project is the local copy of a server project.
            if (!projectDocument.IsLocalCopyProject)
            {
                throw new InvalidOperationException("The project is not an online server project, the translations cannot be delivered.");
                
            }

            // ellenorizzuk hogy a dokumentumok online dokok-e, es hogy nem unassigned-ek

            foreach (var ti in documents) 
            {
                if (ti.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.Local)
                {
                    throw new InvalidOperationException("The document is not an online server document, it cannot be delivered.");
                    
                }

                // The role is read here with false as the second argument; updateFromServer
                // repeats the lookup with true after synchronizing.
                ushort role = projectDocument.GetDocumentAssignmentRole(ti.DocumentGuid, false);
               
                // check the user's role: 127 is no assignment at all
                if (role == 127)
                {
                    var message = RentaZoResourceManager.Instance.GetString("Project.Delivery.DocIsNotAssigned");
                    throw new UserException(message, default(ExceptionMessageSources), "Project.Delivery.DocIsNotAssigned", null);
                }
            }

            // The manager is bound to the server named in the project's connection info and is
            // reused for every delivery in the batch.
            serverDocManager = RentaZo.Controls.RemotingObjectFactory.GetServerDocumentManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, RemotingGuiBehavior.GuiIsPresent);
        }

        protected override string summaryTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("DeliverDocuments.summaryTemplate"); }
        }
        protected override string footerTemplate
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("DeliverDocuments.footerTemplate");
            }
        }


        protected override long calculateMaxProgress()
        {
            return items.Count * 2; // minden dokumentumnal 2 progress steppel szamolunk
        }

        /// <summary>
        /// Two steps per document: with three documents the maximum is 6, and the third (index 2)
        /// reports 4 before its server update and status checks finish and 5 once stage2 is set.
        /// </summary>
        protected override long getFileProgress(int fileIndex, TranslationDocInfo item)
        {
            return fileIndex * 2 + (stage2 ? 1 : 0);
        }

        private bool stage2 = false;

        protected override void processFile(int fileIndex, TranslationDocInfo tdi)
        {
            // Reset for each document so its progress starts at the first of its two steps.
            stage2 = false;

            if (tdi.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.Local)
            {
                throw new InvalidOperationException("The document is not an online document, the translation cannot be delivered.");                
            }

            // The scope is disposed when the using block exits, including when an exception leaves
            // it.
            using (var docScope = new TranslationDocumentScope(tdi, projectDocument))
            {
                // Initialized to false so both flags are definitely assigned when read below,
                // because the compiler treats the catch block as able to continue past it.
                bool documentNotAssigned = false;
                bool documentRenewed = false;

                // update from the server
                try
                {
                    appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("DeliverDocuments.UpdatingDocumentStatus"), tdi.Name + " - " + tdi.TargetLangCode));
                    appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

                    updateFromServer(tdi, out documentNotAssigned, out documentRenewed);

                    setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));

                }
                catch (Exception e)
                {
                    // server error
                    projectDocument.OnUnsuccessfulServerConnect(e);
                    // The project is told about the failed connection first; the message reported
                    // is the generic update error, not the exception's own text.
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorUpdateFromServer"));
                }

                if (documentNotAssigned)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentNotAssigned"));
                }

                if (documentRenewed)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentReimportedOnServer"));
                }


                // From here the document counts as past its first progress step; the segment
                // checks below come after the sync so they see the server's current copy.
                stage2 = true;

                // check the segment counts
                if (!docScope.Document.CanDeliverDocument)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsConfirmed"));
                }

                bool userIsProofreader = projectDocument.IsUserProofreaderForMasterProject(tdi.DocumentGuid);
                if (userIsProofreader)
                {
                    // A confirmed but unproofread row blocks delivery.
                    if (!docScope.Document.CanDeliverDocumentWhenUserIsProofreader)
                    {
                        ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsProofread"));
                    }
                }

                appendProgressLine(RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliveringDocumentStatus"));

                // The server returns the document's new workflow status, which replaces the local
                // one on the document info.
                tdi.WorkflowStatus = serverDocManager.DeliverDocument(new DeliveryRequest
                {
                    ServerProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                    DocumentGuid = tdi.DocumentGuid
                }).NewWorkflowStatus;

                // Blank line separating this document's progress output from the next one's.
                appendProgressLine("");
            }
        }


        /// <summary>
        /// Updates the document from the server by the local copy's synchronisation (the older single-document
        /// update, OnlineServerProjectController.ExecuteUpdateOfSingleDocument, is built again but on the older online-document model) and tells whether it was removed or reimported there.
        /// </summary>
        private void updateFromServer(TranslationDocInfo tdi, out bool documentNotAssigned, out bool documentRenewed)
        {
            // Synchronizes only this one document and leaves the resource list and discussion
            // topics out.
            var syncJob = new RentaZo.Project.Synchronization.LocalCopySyncJob(projectDocument, new[] { tdi.DocumentGuid })
            {
                SyncResourceList = false,
                SyncDiscussionTopics = false,
                AllowOfflineHeavyResourceSync = true
            };
            RentaZo.Common.Job.ClientJobManager.Instance.RegisterLocalJob(syncJob, false);
            try
            {
                // Blocks until the job finishes; the lambda hands the progress form's cancel state
                // to the wait.
                RentaZo.Common.Job.ClientJobManager.Instance.WaitForJobToFinish(syncJob.JobInfo.JobId, false, true, () => progressForm.IsCancelled);
            }
            finally
            {
                // The registered job is closed either way, cancelled if the user cancelled and
                // ended otherwise, even when the wait threw.
                if (progressForm.IsCancelled)
                    RentaZo.Common.Job.ClientJobManager.Instance.CancelJob(syncJob.JobInfo.JobId);
                else
                    RentaZo.Common.Job.ClientJobManager.Instance.EndJob(syncJob.JobInfo.JobId);
            }
            // An error recorded by the job is rethrown, so processFile's catch reports it like any
            // other server error.
            if (syncJob.JobInfo.HadException)
                throw syncJob.JobInfo.Exception;
            // Unassigned covers two cases: the sync removed the document, or the role lookup, now
            // called with true, returns 127.
            documentNotAssigned = syncJob.GetIsDocumentRemoved(tdi) || projectDocument.GetDocumentAssignmentRole(tdi.DocumentGuid, true) == 127;
            documentRenewed = syncJob.GetIsDocumentReimported(tdi);
        }
    }
}
