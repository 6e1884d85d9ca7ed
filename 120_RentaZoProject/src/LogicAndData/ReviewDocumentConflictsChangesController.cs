/*
 * Gathers the segments of a project that carry a document-sync change mark and lists them in a
 * review tab. One entry point asks for a scope in a dialog and the other uses the active document.
 * Both show a progress form and call doCollectItemsAndDisplayReviewTab, which walks the scope on a
 * worker thread and turns each marked segment into a SegmentCheckDisplayInfo. It then opens a new
 * review document, closing an earlier one of the same type. Collection stops once the list grows
 * past maxNumberToCollect.
 */
using System;
using RentaZo.Controls;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using Bridarix.Utils.Delegates;
using System.Threading;
using Bridarix.Utils.Data;
using RentaZo.Common.Data;
using RentaZo.Common;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using Bridarix.Utils;
using System.Runtime.Remoting;
using RentaZo.Project.LogicAndData.LocalCopyProject;

namespace RentaZo.Project.LogicAndData
{
    public class ReviewDocumentConflictsChangesController
    {
        /// <summary>
        /// Upper bound on collected segments; it keeps the review list and the worker's memory use
        /// bounded on large scopes.
        /// </summary>
        const int maxNumberToCollect = 10000;

        /// <summary>
        /// The UI thread stays in this method while the worker fills segmentInfoCollection, and
        /// reads the list only after the worker has completed.
        /// </summary>
        private static void doCollectItemsAndDisplayReviewTab(ProjectDocument projectDoc, Scope scope, ProgressForm progressForm)
        {
            DocumentSyncWarningRegistry warningReg = new DocumentSyncWarningRegistry();
            // Warning IDs 1 to 3 stand for the accepted-conflict, changed and rejected-conflict
            // marks; the same numbers are chosen from each segment's ChangeMark below.
            warningReg.AddProblemName(1,
                RentaZoResourceManager.Instance.GetTrickyString("TranslationStatusCtrl.DocumentSync.ConflictAccepted"));
            warningReg.AddProblemName(2,
                    RentaZoResourceManager.Instance.GetTrickyString("TranslationStatusCtrl.DocumentSync.ChangedNoConflict"));
            warningReg.AddProblemName(3,
                RentaZoResourceManager.Instance.GetTrickyString("TranslationStatusCtrl.DocumentSync.ConflictRejected"));

            SortableBindingList<SegmentCheckDisplayInfo> segmentInfoCollection = new SortableBindingList<SegmentCheckDisplayInfo>();
            SimpleDelegate workerDelegate =
                delegate
                {
                    ScopeManagerOptions scopeOptions =
                        new ScopeManagerOptions(/*editIcon*/null, /*editBackColor*/null, projectDoc, /*lockingUser*/null, /*workOnAssignmentCache*/false, /*withProgress*/true);
                    using (ScopeManager scopeManager = new ScopeManager(scope, scopeOptions, /*editSegments*/false))
                    {
                        // Segment progress is bounded by the scope's total segment count, while
                        // the overall bar counts documents.
                        progressForm.SafeSetMaxProgress(scopeManager.NumberOfSegmentsInScope);
                        progressForm.SafeSetMaxProgressForAll(scopeManager.NumberOfDocuments);
                        foreach (ScopeManager.ScopeItem scopeItem in scopeManager)
                        {
                            // Segments without a change mark only advance the progress. A mark
                            // other than the three mapped ones leaves warningID at -1.
                            if (scopeItem.Decoration.ChangeMark != RowDecorationImpl.RowChangeMarks.None)
                            {
                                int warningID = -1;
                                if (scopeItem.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ConflictRejected)
                                    warningID = 3;
                                else if (scopeItem.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.Changed)
                                    warningID = 2;
                                else if (scopeItem.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ConflictAccepted)
                                    warningID = 1;

                                SegmentCheckInfo segmentCheck =
                                        new SegmentCheckInfo(ErrorWarningProviderID.DocSyncMarkChecker, warningID,
                                                0x1FFFFFFF,
                                                warningReg.GetProblemName(warningID), warningReg.GetProblemName(warningID));
                                SegmentCheckDisplayInfo di =
                                    new SegmentCheckDisplayInfo(segmentCheck,
                                            scopeItem.RowID, scopeItem.TranslationDocument.QualifiedName ?? scopeItem.TranslationDocument.DisplayName, scopeItem.TranslationDocument.FullPath, scopeItem.DocumentInfo.DocumentGuid,
                                            scopeItem.RowIndex, SegmentCheckDisplayInfo.SegmentCheckType.DocSyncMark, false);
                                segmentInfoCollection.Add(di);

                                // The break fires at the first item past the limit, so the list
                                // can end one item over maxNumberToCollect.
                                if (segmentInfoCollection.Count > maxNumberToCollect)
                                    break;
                            }
                            progressForm.SafeStepProgress(false);
                        }
                    }
                };
            // The scan runs on a thread-pool thread through the delegate's asynchronous invoke, so
            // the progress form can repaint and react to a cancel.
            IAsyncResult workerInvoker = workerDelegate.BeginInvoke(/*callback*/null, /*asyncState*/null);
            
            // The UI thread polls every 100 ms and pumps messages with DoEvents until the worker
            // finishes; the wait also lasts until completion after a cancel.
            while (!workerInvoker.IsCompleted)
            {
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
            // EndInvoke is what rethrows an exception raised in the worker, so after a cancel such
            // an exception is not surfaced.
            if (!progressForm.IsCancelled)
                workerDelegate.EndInvoke(workerInvoker);

            ReviewDocConflicsChangesDocument docWindow = (ReviewDocConflicsChangesDocument)ClientApplication.Instance.WindowManager.OnNewDocument(typeof(ReviewDocConflicsChangesDocument), "");
            docWindow.SegmentCheckDiplayInfos = segmentInfoCollection;
            // Marks the list as possibly cut off when it has reached the collection limit.
            docWindow.MoreUndisplayed = segmentInfoCollection.Count >= maxNumberToCollect;
            bool isAlreadyDisplayed = false;
            Document doc = null;
            // Looks through the open documents for a review tab of the same type; the first one
            // found is closed before docWindow is shown.
            for (int i = 0; i < ClientApplication.Instance.WindowManager.Documents.Count; i++)
            {
                doc = ClientApplication.Instance.WindowManager.Documents[i];

                if (doc is ReviewDocConflicsChangesDocument)
                {
                    isAlreadyDisplayed = true;
                    break;
                }
            }
            if (isAlreadyDisplayed)
            {
                ClientApplication.Instance.WindowManager.OnCloseDocument(doc, false);
            }
            ClientApplication.Instance.WindowManager.OnShowDocument(docWindow, true);
        }

        /// <summary>
        /// Lets the user choose the scope in a modal dialog; any result other than OK returns
        /// without scanning.
        /// </summary>
        public static void CollectItemsAndDisplayReviewTab(ProjectDocument projectDoc)
        {
            Form ownerForm = projectDoc.DocumentControl.ParentForm;
            using (ReviewDocConflictChangeMarksForm scopeDialog = new ReviewDocConflictChangeMarksForm())
            {
                scopeDialog.ShowDialog(ownerForm);
                if (scopeDialog.DialogResult != System.Windows.Forms.DialogResult.OK)
                    return;

                ProgressForm xliffFilterProgress = new ProgressForm();
                xliffFilterProgress.Show(ownerForm);
                try
                {
                    doCollectItemsAndDisplayReviewTab(projectDoc, scopeDialog.Scope, xliffFilterProgress);
                }
                finally
                {
                    // The progress form is closed in finally, so it goes away even when the scan
                    // or the tab opening throws.
                    xliffFilterProgress.Close();
                }
            }           
        }

        /// <summary>
        /// Same scan as CollectItemsAndDisplayReviewTab, but with no dialog and the scope fixed to
        /// the active document.
        /// </summary>
        public static void ExecuteForActiveTranslationDocument(ProjectDocument projectDoc)
        {
            ProgressForm xliffFilterProgress = new ProgressForm();
            xliffFilterProgress.Show(projectDoc.DocumentControl.ParentForm);
            try
            {              
                doCollectItemsAndDisplayReviewTab(projectDoc, Scope.ActiveDocument, xliffFilterProgress);
            }
            finally
            {
                xliffFilterProgress.Close();
            }
        }
    }
}
