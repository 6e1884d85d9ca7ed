using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.AsyncProcessingBase;
using RentaZo.Common.DocConvInterface;
using RentaZo.MTInterfaces;
using RentaZo.MTInterfaces.MTConfig;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.Data.Reports;
using RentaZo.Framework;
using RentaZo.TranslationMemoryPluginBase;
using RentaZo.Networking.OnlineLicensing;
using RentaZo.Networking.Common;

using TranslationEnvironment = RentaZo.TranslationEnvironment.TranslationEnvironment;
using TAlign = RentaZo.Alignment;
using RentaZo.Termbase;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;

namespace RentaZo.Project
{
    /// <summary>
    /// Delivers server-hosted documents one by one: refresh from server, check all segments
    /// confirmed and, for proofreaders, proofread, then deliver.
    /// </summary>
    public class DeliverOnlineDocumentsController : MultiFileAsyncProcessingBase<RentaZo.Translation.TranslationDocInfo>
    {
        public static void ExecuteDeliverDocuments(
            Form owner,
            IEnumerable<RentaZo.Translation.TranslationDocInfo> documents, ProjectDocument projectDoc)
        {
            DeliverOnlineDocumentsController AC = new DeliverOnlineDocumentsController(owner, documents, projectDoc);
            AC.run();
        }


        ProjectDocument projectDocument;
        IServerDocumentManager serverDocManager;

        public DeliverOnlineDocumentsController(Form owner, IEnumerable<RentaZo.Translation.TranslationDocInfo> documents, ProjectDocument projectDoc)
            : base(owner)
        {
            items = new List<RentaZo.Translation.TranslationDocInfo>(documents);
            projectDocument = projectDoc;

            // Checked up front so the whole batch is rejected before any progress is shown.
            if (!projectDocument.IsLocalCopyProject || !projectDocument.projectInfo.CoreInfo.OnlineDocumentProject)
            {
                throw new InvalidOperationException("The project is not an online server project, the translations cannot be delivered.");
                
            }

            // ellenorizzuk hogy a dokumentumok online dokok-e, es hogy nem unassigned-ek

            foreach (var ti in documents) 
            {
                if (!ti.IsOnlineDocument)
                {
                    throw new InvalidOperationException("The document is not an online server document, it cannot be delivered.");
                    
                }

                // Checks the locally known assignment; processFile checks it again against the
                // server.
                byte role = ti.GetDocumentAssignmentRoleForOnlineDoc();
               
                // check the user's role
                if (role == (byte)DocumentAssignmentRole.Nobody)
                {
                    var message = RentaZoResourceManager.Instance.GetString("Project.Delivery.DocIsNotAssigned");
                    throw new UserException(message, default(ExceptionMessageSources), "Project.Delivery.DocIsNotAssigned", null);
                }
            }

            // Remoting proxy to the project's server, used for the final delivery call of every
            // document.
            serverDocManager = (IServerDocumentManager)RemotingClientHelper.Instance.GetObject(
                typeof(IServerDocumentManager),
                projectDocument.projectInfo.ServerProjectConnectInfo.ServerName,
                "ServerDocumentManager");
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
            // Each document counts as two progress steps: the server refresh and the checks plus
            // delivery.
            return items.Count * 2; // minden dokumentumnal 2 progress steppel szamolunk
        }

        protected override long getFileProgress(int fileIndex, RentaZo.Translation.TranslationDocInfo item)
        {
            // Document 3 reports 6 during refresh and 7 once stage2 is set.
            return fileIndex * 2 + (stage2 ? 1 : 0);
        }

        private bool stage2 = false;

        protected override void processFile(int fileIndex, RentaZo.Translation.TranslationDocInfo tdi)
        {
            // Reset per file so a failure before the checks reports the first step of this
            // document.
            stage2 = false;

            // Checked again here since items may be processed independently of the constructor
            // checks.
            if (!tdi.IsOnlineDocument)
            {
                throw new InvalidOperationException("The document is not an online document, the translation cannot be delivered.");                
            }

            using (var docScope = new TranslationDocumentScope(tdi, projectDocument))
            {
                bool documentNotAssigned = false;
                bool documentRenewed = false;

                // update from the server
                try
                {
                    appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("DeliverDocuments.UpdatingDocumentStatus"), tdi.Name + " - " + tdi.TargetLangCode));
                    appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

                    OnlineServerProjectController.ExecuteUpdateOfSingleDocument(tdi, projectDocument, progressForm, out documentNotAssigned, out documentRenewed);

                    setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));

                }
                catch (Exception e)
                {
                    // server error
                    projectDocument.OnUnsuccessfulServerConnect(e);
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorUpdateFromServer"));
                }

                if (documentNotAssigned)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentNotAssigned"));
                }

                // A document reimported on the server is not delivered, since local work may no
                // longer match it.
                if (documentRenewed)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentReimportedOnServer"));
                }


                // From here progress shows this document's second step.
                stage2 = true;

                // check the segment counts
                docScope.Document.UpdateStatusPercent();
                if (docScope.Document.SegmentsCompleted < docScope.Document.FullRowCount)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsConfirmed"));
                }

                if (docScope.Document.DocumentStatusInfo.UserIsProofreader)
                {
                    int proofreadCount = 0;
                    // A row counts only when flagged proofread and in Proofread state; a confirmed
                    // but unproofread row blocks delivery.
                    for (int i = 0; i < docScope.Document.FullRowCount; i++)
                    {
                        if (docScope.Document.Accessor.GetProofRead(i) &&
                            docScope.Document.Accessor.GetTranslationState(i) == RentaZo.Common.TranslationState.Proofread)
                        {
                            proofreadCount ++;
                        }
                    }

                    if (proofreadCount < docScope.Document.FullRowCount)
                    {
                        ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsProofread"));
                    }
                }

                appendProgressLine(RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliveringDocumentStatus"));

                // The server returns the new status, which is stored on the document while the
                // scope is still open.
                docScope.Document.DocumentStatus = serverDocManager.DeliverDocument(
                    projectDocument.projectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                    tdi.DocumentGuid,
                    GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.PreferenceOfUserIsProofreader);

                appendProgressLine("");
            }
        }

    }
}
