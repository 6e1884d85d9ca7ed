/*
 * Delivers translated documents, or chosen divisions of them, from a local-copy project back to
 * its server project as a progress-tracked multi-file operation. The constructor rejects the batch
 * up front if the project is not a local copy, if any item is a local document, or if any document
 * has assignment role 127. prepareOperationInMainThread creates a LocalCopyDeliveryChecker whose
 * ReturnToPreviousActor and UserIsLastUser values processFile reads later. ProcessItemsInBatch
 * syncs resources through a client job and prunes items the server no longer allows. processFile
 * checks segment states, calls the server and writes the returned workflow status and versions
 * back into the shared document info before saving it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.Controls.Async;
using RentaZo.Common;
using RentaZo.Common.Doc;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;

namespace RentaZo.Project
{
    public class LocalCopyDeliveryController : MultiFileAsyncProcessingBase<LocalCopyDeliveryItem>
    {
        private ProjectDocument projectDocument;
        /// <summary>
        /// Passed unchanged to the checker; this class does not read it otherwise.
        /// </summary>
        private bool deliverForwardAndSkipProblematicItems;
        /// <summary>
        /// Null until prepareOperationInMainThread runs; processFile dereferences it, so it must be
        /// set before any file is processed.
        /// </summary>
        private LocalCopyDeliveryChecker checker;
        private IServerDocumentManager serverDocManager;

        public static void ExecuteDeliverDocuments(IParentForm owner, IEnumerable<LocalCopyDeliveryItem> items, ProjectDocument projectDoc, bool deliverForwardAndSkipProblematicItems)
        {
            LocalCopyDeliveryController controller = new LocalCopyDeliveryController(owner, items, projectDoc, deliverForwardAndSkipProblematicItems);
            controller.run();
        }

        public LocalCopyDeliveryController(IParentForm owner, IEnumerable<LocalCopyDeliveryItem> items, ProjectDocument projectDoc, bool deliverForwardAndSkipProblematicItems) : base(owner)
        {
            // Copied into a new list so that ProcessItemsInBatch can remove entries without
            // touching the caller's sequence.
            this.items = new List<LocalCopyDeliveryItem>(items);
            projectDocument = projectDoc;
            this.deliverForwardAndSkipProblematicItems = deliverForwardAndSkipProblematicItems;
            progressCaption = RentaZoResourceManager.Instance.GetString("DeliverDocuments.Caption");
            
            if (!projectDocument.IsLocalCopyProject)
            {
                throw new InvalidOperationException("The project is not an local copy project, the translations cannot be delivered.");
            }

            foreach (LocalCopyDeliveryItem item in items)
            {
                if (item.DocInfo.TranslationDocumentType == TranslationDocumentType.Local)
                {
                    throw new InvalidOperationException("The document is a local document, it cannot be delivered.");
                }

                // Uses false as the second argument, whereas the later checks pass true. One item
                // with role 127 makes the whole constructor throw a UserException, so nothing is
                // delivered.
                ushort assignmentRole = projectDoc.GetDocumentAssignmentRole(item.DocInfo.DocumentGuid, false);
                if (assignmentRole == 127)
                {
                    throw new UserException(ExceptionMessageSources.Tm, "Project.Delivery.DocIsNotAssigned");
                }
            }

            // Bound to the server named in the project's connect info; every delivery call in
            // processFile goes through this manager.
            serverDocManager = RentaZo.Controls.RemotingObjectFactory.GetServerDocumentManager(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerName, RentaZo.Common.Remoting.RemotingGuiBehavior.GuiIsPresent);
        }

        #region MultiFileAsyncProcessingBase

        protected override string summaryTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("DeliverDocuments.summaryTemplate"); }
        }

        protected override string footerTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("DeliverDocuments.footerTemplate"); }
        }

        /// <summary>
        /// One progress unit per item. With getFileProgress returning the zero-based index, the
        /// third of four files reports 2 of 4.
        /// </summary>
        protected override long calculateMaxProgress()
        {
            return items.Count;
        }

        protected override long getFileProgress(int fileIndex, LocalCopyDeliveryItem item)
        {
            return fileIndex;
        }

        protected override bool prepareOperationInMainThread()
        {
            checker = new LocalCopyDeliveryChecker(ownerForm, projectDocument, deliverForwardAndSkipProblematicItems);
            // The checker made here carries the delivery decisions used later; the base class
            // receives the negation of CheckDeliveryItems.
            return (!checker.CheckDeliveryItems(items));
        }

        protected override bool ProcessItemsInBatch()
        {
            appendProgressLine(RentaZoResourceManager.Instance.GetString("DeliverDocuments.Synchronizing"));
            // This in-progress line is later replaced by the done text through
            // setProgressLastLineText.
            appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

            // Sync the local copy resources
            RentaZo.Project.Synchronization.LocalCopySyncJob syncJob = new RentaZo.Project.Synchronization.LocalCopySyncJob(
                projectDocument,
                items.Select(i => i.DocInfo.DocumentGuid).ToArray())
            {
                SyncResourceList = false,
                SyncDiscussionTopics = false,
                AllowOfflineHeavyResourceSync = true
            };

            // The sync covers only the delivered documents' GUIDs; the resource list and
            // discussion topics are skipped, while heavy resources may sync offline.
            RentaZo.Common.Job.ClientJobManager.Instance.RegisterLocalJob(syncJob, false);
            try
            {
                // Blocks until the job ends, polling progressForm.IsCancelled as the cancellation
                // predicate.
                RentaZo.Common.Job.ClientJobManager.Instance.WaitForJobToFinish(syncJob.JobInfo.JobId, false, true, () => progressForm.IsCancelled);
            }
            finally
            {
                // Runs even if waiting throws, so the job is either cancelled or ended.
                if (progressForm.IsCancelled)
                    RentaZo.Common.Job.ClientJobManager.Instance.CancelJob(syncJob.JobInfo.JobId);
                else
                    RentaZo.Common.Job.ClientJobManager.Instance.EndJob(syncJob.JobInfo.JobId);
            }

            // Only a ServerProjectConnectException from the sync is rethrown, with its stack trace
            // preserved; other sync exceptions are not raised here and the pruning continues.
            if (syncJob.JobInfo.HadException && syncJob.JobInfo.Exception is RentaZo.Networking.Common.ServerProject.ServerProjectConnectException)
            {
                Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(syncJob.JobInfo.Exception);
                throw syncJob.JobInfo.Exception;
            }

            setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
            
            // check if all documents are assigned
            for (int i = 0; i < items.Count; i++)
            {
                // Each item's checks run with its translation document open in a scope that is
                // disposed per iteration.
                using (new TranslationDocumentScope(items[i].DocInfo, projectDocument, false))
                {
                    if (syncJob.GetIsDocumentRemoved(items[i].DocInfo))
                    {
                        signalWarning(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentNotAssigned"));
                        items.RemoveAt(i);
                        i--;
                        continue;
                    }

                    if (syncJob.GetIsDocumentReimported(items[i].DocInfo))
                    {
                        signalWarning(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentReimportedOnServer"));
                        items.RemoveAt(i);
                        i--;
                        continue;
                    }

                    // Whole-document items use freshly read roles (true argument). A role of 127
                    // or 4 drops the item with a warning instead of failing the batch.
                    if (items[i].Divisions == null)
                    {
                        if (projectDocument.GetDocumentAssignmentRole(items[i].DocInfo.DocumentGuid, true) == 127 ||
                            projectDocument.GetDocumentAssignmentRole(items[i].DocInfo.DocumentGuid, true) == 4)
                        {
                            signalWarning(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentNotAssigned"));
                            items.RemoveAt(i);
                            i--;
                            continue;
                        }
                    }

                    // Division items are dropped if any one of their divisions has role 127 or 4.
                    if (items[i].Divisions != null && items[i].Divisions.Any(div => (projectDocument.GetDivisionAssignmentRole(items[i].DocInfo.DocumentGuid, div.DivisionGuid, true) == 127) ||
                        (projectDocument.GetDivisionAssignmentRole(items[i].DocInfo.DocumentGuid, div.DivisionGuid, true) == 4)))
                    {
                        signalWarning(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorDocumentNotAssigned"));
                        items.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
            }

            // Returns false in every case, after any pruning.
            return false;
        }

        protected override void processFile(int fileIndex, LocalCopyDeliveryItem item)
        {
            // Repeats the constructor's guard for each file as it is processed.
            if (item.DocInfo.TranslationDocumentType == TranslationDocumentType.Local)
            {
                throw new InvalidOperationException("The document is a local document, the translation cannot be delivered.");
            }

            using (TranslationDocumentScope docScope = new TranslationDocumentScope(item.DocInfo, projectDocument, false))
            {
                // A null Divisions array means the whole document is delivered with one server
                // call; otherwise each listed division gets its own call.
                if (item.Divisions == null)
                {
                    // Segment completeness is enforced only when not returning to the previous
                    // actor and the checker marks the user as the document's last user.
                    // Proofreaders are tested with CanDeliverDocumentWhenUserIsProofreader,
                    // everyone else with CanDeliverDocument.
                    if (projectDocument.IsUserProofreaderForMasterProject(docScope.Document.DocumentGuid))
                    {
                        if (!checker.ReturnToPreviousActor && checker.UserIsLastUser[item.DocInfo.DocumentGuid])
                        {
                            if (!docScope.Document.CanDeliverDocumentWhenUserIsProofreader)
                            {
                                throw new Exception(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsProofread"));
                            }
                        }
                    }
                    else if (!checker.ReturnToPreviousActor && checker.UserIsLastUser[item.DocInfo.DocumentGuid])
                    {
                        if (!docScope.Document.CanDeliverDocument)
                        {
                            throw new Exception(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsConfirmed"));
                        }
                    }

                    appendProgressLine(RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliveringDocumentStatus"));
                
                    DeliveryResponse deliveryResponse = serverDocManager.DeliverDocument(new DeliveryRequest { ServerProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, DocumentGuid = item.DocInfo.DocumentGuid, ReturnDocsToPreviousActor = checker.ReturnToPreviousActor });
                    
                    // delivery may change the document workflow status. update the shared version
                    item.DocInfo.WorkflowStatus = deliveryResponse.NewWorkflowStatus;
                
                    // and the document properties as well if needed
                    if (deliveryResponse.DocMajorVersion == -2)
                    {
                        // no version given - old style condition
                        if (projectDocument.VersionController.HasVersionHistory(item.DocInfo))
                            item.DocInfo.DocumentInfo.MinorVersion++;
                    }
                    else
                    {
                        item.DocInfo.DocumentInfo.MajorVersion = deliveryResponse.DocMajorVersion;
                        item.DocInfo.DocumentInfo.MinorVersion = deliveryResponse.DocMinorVersion;
                    }

                    // An empty progress line separates this file's output from the next.
                    appendProgressLine("");
                }
                else
                {
                    foreach (DocDivisionInfo division in item.Divisions)
                    {
                        // When returning to the previous actor, the row checks are skipped and
                        // each division is delivered directly.
                        if (!checker.ReturnToPreviousActor)
                        {
                            // The row range includes LastRowIndex and locked rows are skipped. Any
                            // unlocked row outside states 3000, 3200 and 5000 aborts this file,
                            // even though earlier divisions of it were already delivered in this
                            // loop.
                            for (int rowIndex = division.FirstRowIndex; rowIndex <= division.LastRowIndex; rowIndex++)
                            {
                                if (!docScope.Document.Accessor[rowIndex].Decoration.Locked)
                                {
                                    if ((docScope.Document.Accessor[rowIndex].Decoration.TranslationState != 3000) &&
                                        (docScope.Document.Accessor[rowIndex].Decoration.TranslationState != 3200) &&
                                        (docScope.Document.Accessor[rowIndex].Decoration.TranslationState != 5000))
                                    {
                                        throw new Exception(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsConfirmed"));
                                    }
                                }
                            }                            

                            // When the division's role is 3000, every unlocked row must
                            // additionally be in state 5000.
                            if (projectDocument.GetDivisionAssignmentRole(item.DocInfo.DocumentGuid, division.DivisionGuid, true) == 3000)
                            {
                                for (int rowIndex = division.FirstRowIndex; rowIndex <= division.LastRowIndex; rowIndex++)
                                {
                                    if (!docScope.Document.Accessor[rowIndex].Decoration.Locked)
                                    {
                                        if (docScope.Document.Accessor[rowIndex].Decoration.TranslationState != 5000)
                                        {
                                            throw new Exception(RentaZoResourceManager.Instance.GetString("DeliverDocuments.ErrorNotAllSegmentsProofread"));
                                        }
                                    }
                                }
                            }
                        }

                        appendProgressLine(RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliveringDocumentStatus"));
                        DeliveryResponse deliveryResponse = serverDocManager.DeliverDocumentDivision(new DeliveryRequest { ServerProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, DocumentGuid = item.DocInfo.DocumentGuid, DivisionGuid = division.DivisionGuid, ReturnDocsToPreviousActor = checker.ReturnToPreviousActor });

                        // delivery may change the document workflow status. update the shared version
                        // NOTICE no division version information returns even now
                        item.DocInfo.AssignedDivisions.Single(d => d.DivisionGuid.Equals(division.DivisionGuid)).BasicWorkflowInfo.WorkFlowStatus = deliveryResponse.NewWorkflowStatus;
                    
                        appendProgressLine("");
                    }
                }

                // Both paths save the properties and workflow info once, after all server calls
                // for the item have succeeded.
                projectDocument.StorageService.SaveDocumentProperties(item.DocInfo.DocumentInfo);
                projectDocument.StorageService.SaveDocumentWorkflowInfo(item.DocInfo.DocumentInfo, item.DocInfo.WorkflowInfo);
            }

        }
        #endregion

        /// <summary>
        /// True only when the project creator has no active document left outside the items being
        /// delivered, the server meets the licensing minimum version, and its licensing
        /// configuration revokes the license on full delivery. Because &amp;&amp; short-circuits,
        /// the two server calls are made only after the earlier conditions hold.
        /// </summary>
        public static bool CheckIfDeliveringLastDocumentWillLooseProjectLicense(ProjectDocument projectDocument, LocalCopyDeliveryItem[] items)
        {
            bool userHasDeliverableDocument = projectDocument.TranslationInfos.Where(pdi => pdi.UserIsActiveUser(projectDocument.CreatedBy))
                .Where(pdi => !items.Any(deliveryitem => deliveryitem.DocInfo.DocumentGuid == pdi.DocumentGuid)).Any();

            return !userHasDeliverableDocument &&
                RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(RentaZo.Common.ServerMinVersions.LicensingProjectSettings, projectDocument.ServerURLForServerProject) &&
                RentaZo.Controls.RemotingObjectFactory.GetELMServer(projectDocument.ServerURLForServerProject, RentaZo.Common.Remoting.RemotingGuiBehavior.GuiIsPresent).GetProjectLicensingConfiguration().RevokeLicenseWhenUserDeliversAll;
        }
    }

    /// <summary>
    /// Null Divisions means the whole document is delivered; otherwise only the listed divisions
    /// are.
    /// </summary>
    public class LocalCopyDeliveryItem
    {
        public ProjectTranslationDocumentInfo DocInfo;
        public DocDivisionInfo[] Divisions;
    }
}
