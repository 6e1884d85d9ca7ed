#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Translation;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Framework;
using RentaZo.Security;
using RentaZo.Activator.Common;
// The older document record: a project document's record is ProjectTranslationDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

#endregion

namespace RentaZo.Project
{
/// <summary>
/// Controller class for deliverying translations of online documents to client handler, and marking
/// them as completed.
/// </summary>
public class DeliverDocumentsController : MultiFileAsyncProcessingBase<TranslationDocInfo>
{

    #region Static methods

    /// <summary>
    /// Delivers the given online documents to the server.
    /// </summary>
    /// <param name="owner">A handle to the parent form.</param>
    /// <param name="documents">The documents to deliver.</param>
    /// <param name="projectDoc">The active project document.</param>
    public static void ExecuteDeliverDocuments(Form owner, IEnumerable<TranslationDocInfo> documents, ProjectDocument projectDoc)
    {
        // Delivery needs at least server version 3.2.0; on an older server nothing is delivered.
        if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 0),
                projectDoc.ProjectInfo.ServerProjectConnectInfo.ServerName))
        {
            // Message already displayed by IsServerVersionMinimum().
            return;
        }
        DeliverDocumentsController controller = new DeliverDocumentsController(owner, documents, projectDoc);
        controller.run();
    }

    #endregion

    #region Construction and data

	/// <summary>
	/// Class constructor.
	/// </summary>
    /// <param name="owner">The Windows.Forms.Form that owns this controller.</param>
    /// <param name="documents">Documents to deliver.</param>
    /// <param name="projectDoc">The active project document.</param>
    public DeliverDocumentsController(Form owner, IEnumerable<TranslationDocInfo> documents, ProjectDocument projectDoc) 
        : base(owner)
	{
        // The documents are copied once into the item list, so later changes to the caller's
        // sequence do not change what gets processed.
        items = new List<TranslationDocInfo>(documents);
        projectDocument = projectDoc;

        // The project and every document are checked before any server connection is made, so
        // invalid input fails without opening a remote object.
        // The current online project is the local copy of a server project.
        if (!projectDocument.IsLocalCopyProject)
        {
            throw new InvalidOperationException("The project is not an online server project, the translations cannot be delivered.");
        }

        foreach (TranslationDocInfo tdi in documents)
        {
            if (tdi.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.Local)
            {
                throw new InvalidOperationException("The document is not an online server document, it cannot be delivered.");
            }
        }

        serverDocManager = RentaZo.Controls.RemotingObjectFactory.GetServerDocumentManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, RemotingGuiBehavior.GuiIsPresent);
    }

    private ProjectDocument projectDocument;
    private IServerDocumentManager serverDocManager;

    /// <summary>
    /// Whether we are in the second phase of processing a document.
    /// </summary>
    private bool stage2 = false;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the summary that is started when the operation begins.
    /// </summary>
    protected override string summaryTemplate
    {
        get { return RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.summaryTemplate"); }
    }

    /// <summary>
    /// Gets the summary that is added when the operation ends.
    /// </summary>
    protected override string footerTemplate
    {
        get { return RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.footerTemplate"); }
    }

    #endregion

    #region Implementation of details of MultiFileAsyncProcessingBase methods

    /// <summary>
    /// Returns the number of work items the operation will need to complete.
    /// This is used to update a progress meter during execution.
    /// </summary>
    protected override long calculateMaxProgress()
    {
        // Each document takes two progress steps, one for the status update from the server and
        // one for the checks and the delivery, so three documents give a maximum of 6.
        return items.Count * 2;
    }

    /// <summary>
    /// Gets the progress meter value at the beginning of deliverying a file.
    /// </summary>
    protected override long getFileProgress(int fileIndex, TranslationDocInfo item)
    {
        // Example: for the document at index 2, this is 4 during the server update and 5 once
        // stage2 is set, so the meter never passes calculateMaxProgress().
        return fileIndex * 2 + (stage2 ? 1 : 0);
    }

    /// <summary>
    /// Process a file, write content to the progress window.
    /// </summary>
    protected override void processFile(int fileIndex, TranslationDocInfo tdi)
    {
        // Reset for every file, because the previous file may have ended in stage 2 and its
        // progress value must not carry over.
        stage2 = false;

        // The same check runs again per file because the base class processes the copied item
        // list.
        if (tdi.TranslationDocumentType == RentaZo.Common.Doc.TranslationDocumentType.Local)
        {
            throw new InvalidOperationException("The document is not an online document, the translation cannot be delivered.");
        }
        // The scope gives access to the document for the length of the block and is disposed even
        // when a noncritical exception leaves this method.
        using (TranslationDocumentScope docScope = new TranslationDocumentScope(tdi, projectDocument))
        {
            bool assignmentError = false;
            bool oldReimportIteration = false;

            try
            {
                appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.UpdatingDocumentStatus"), tdi.Name));
                appendProgressLine(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Common.InProgress"));
                updateFromServer(tdi, out assignmentError, out oldReimportIteration);
                setProgressLastLineText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Common.Done"));
            }
            catch (Exception ex)
            {
                // Any failure during the update is reported to the project as a failed server
                // connection first, and then turned into a noncritical error for this file only.
                projectDocument.OnUnsuccessfulServerConnect(ex);
                ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.ErrorUpdateFromServer"));
            }
            // These flags are set by the update call and are checked outside the try block, so
            // that their errors are not caught and reported as connection failures.
            if (assignmentError)
            {
                ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.ErrorDocumentNotAssigned"));
            }
            if (oldReimportIteration)
            {
                ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.ErrorDocumentReimportedOnServer"));
            }
            // The second progress step starts only after the server update has succeeded and the
            // document is known to be assigned and current.
            stage2 = true;
            // Every segment must be confirmed before delivery; a single unconfirmed segment stops
            // this document with a noncritical error.
            if (!docScope.Document.CanDeliverDocument)
            {
                ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.ErrorNotAllSegmentsConfirmed"));
            }
            // Proofreaders get a stricter check: a segment counts only when it is both proofread
            // and completed.
            if (projectDocument.IsUserProofreaderForMasterProject(tdi.DocumentGuid))
            {
                // Verify whether all segments are proofread.
                if (!docScope.Document.CanDeliverDocumentWhenUserIsProofreader)
                {
                    ProcessingNoncriticalException.Throw(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.ErrorNotAllSegmentsProofread"));
                }
            }
            appendProgressLine(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "DeliverDocuments.DeliveringDocumentStatus"));
            // Delivery happens only after all checks have passed, and the returned status replaces
            // the local document status.
            tdi.WorkflowStatus = serverDocManager.DeliverDocument(new DeliveryRequest
            {
                ServerProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid,
                DocumentGuid = tdi.DocumentGuid
            }).NewWorkflowStatus;
            appendProgressLine("");
        }
    }
    /// <summary>
    /// Updates the document from the server by the local copy's synchronisation (the older single-document
    /// update, OnlineServerProjectController.ExecuteUpdateOfSingleDocument, is built again but on the older online-document model) and tells whether it was removed or reimported there.
    /// </summary>
    private void updateFromServer(TranslationDocInfo tdi, out bool assignmentError, out bool oldReimportIteration)
    {
        var syncJob = new RentaZo.Project.Synchronization.LocalCopySyncJob(projectDocument, new[] { tdi.DocumentGuid })
        {
            SyncResourceList = false,
            SyncDiscussionTopics = false,
            AllowOfflineHeavyResourceSync = true
        };
        RentaZo.Common.Job.ClientJobManager.Instance.RegisterLocalJob(syncJob, false);
        try
        {
            RentaZo.Common.Job.ClientJobManager.Instance.WaitForJobToFinish(syncJob.JobInfo.JobId, false, true, () => progressForm.IsCancelled);
        }
        finally
        {
            if (progressForm.IsCancelled)
                RentaZo.Common.Job.ClientJobManager.Instance.CancelJob(syncJob.JobInfo.JobId);
            else
                RentaZo.Common.Job.ClientJobManager.Instance.EndJob(syncJob.JobInfo.JobId);
        }
        if (syncJob.JobInfo.HadException)
            throw syncJob.JobInfo.Exception;
        assignmentError = syncJob.GetIsDocumentRemoved(tdi) || projectDocument.GetDocumentAssignmentRole(tdi.DocumentGuid, true) == 127;
        oldReimportIteration = syncJob.GetIsDocumentReimported(tdi);
    }
    #endregion
    }
}
