/*
 * Confirms the grid rows selected in a translation control. Each confirmable row's source and
 * target are sent to the translation memory in batches, and the rows that were stored are then
 * auto-propagated and marked confirmed. Execute builds the controller, whose constructor runs a
 * synchronous pre-check that lets the user abort, then starts a background pass. That pass works
 * inside a full undo copy of the document and a TM batch session. entryBatchContainer holds
 * pending entries with their row indexes, and rememberedConfirmationItems collects the indexes the
 * TM accepted, which feed both auto-propagation and the final marking.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;

using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;

using System.Collections.Generic;
using RentaZo.Common.Utils;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;

namespace RentaZo.Translation.Legacy
{
    //====================================================================================================
    // ConfirmController
    //====================================================================================================
    public class ConfirmController : AsyncProcessingBase
    {
        /// <summary>
        /// All work runs from the constructor, so the new instance is not kept. A null
        /// translationControl throws before any dialog appears; ownerForm is not checked here.
        /// </summary>
        public static void Execute(Form ownerForm, TranslationControl translationControl)
        {
            if (translationControl == null) throw new ArgumentNullException("translationControl");

            new ConfirmController(ownerForm, translationControl);
        }

        // Creating a batch container 
        private ObjectBatchContainer<TMEntry> entryBatchContainer = new ObjectBatchContainer<TMEntry>(GlobalApplicationData.BatchSize);

        private TranslationControl translationControl;
        private TranslationDocument translationDocument;
        /// <summary>
        /// Row indexes whose entries the TM accepted, in batch order; cleared at the start of each
        /// background pass.
        /// </summary>
        private List<int> rememberedConfirmationItems = new List<int>();

        #region Statistics
        /// <summary>
        /// entriesAdded counts entries handed to the TM and entriesAddedSuccessfully those it
        /// returned; a difference produces the final error. actuallyPropagated chooses the undo
        /// message.
        /// </summary>
        private int entriesAdded = 0;
        private int entriesAddedSuccessfully = 0;
        private bool actuallyPropagated = false;
        #endregion

        //--------------------------------------------------------------------------------------------------
        private ConfirmController(Form ownerForm, TranslationControl translationControl) 
            : base(ownerForm)
        {
            this.ownerForm = ownerForm;
            this.translationControl = translationControl;
            // The document is read once here and used for all later row access.
            translationDocument = translationControl.Document;
            // Exceptions from the pre-check or from starting the background work go to the global
            // handler, not to Execute's caller; a false pre-check means the user declined.
            try
            {
                if (!prepareConfirmation()) return;
                confirmSelection();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.Process(ex);
            }
        }

        //--------------------------------------------------------------------------------------------------
        private bool prepareConfirmation()
        {
            // nEmptyRows counts every row that fails ConfirmableCheck, so locked and read-only
            // rows are included, not only empty targets.
            int nEmptyRows = 0;
            int nMultipleWarningRows = 0;
            // One predicate is reused; each Visit overwrites Result for the current row.
            ConfirmableCheck predicate = new ConfirmableCheck();
            int[] selectedRowIndexes = translationControl.GetSelectedRowIndexes();
            foreach (int selectedRowIndex in selectedRowIndexes)
            {
                translationDocument.DataAccessor.CallConstPredicateOnRow(
                    selectedRowIndex, predicate);
                if (!predicate.Result) nEmptyRows++;

                // besides system warnings also check for warnings from datahandlers etc.
                if (translationDocument.DataAccessor.GetWarningsCountDocumentSync(selectedRowIndex, 1) > 0)
                {
                    nMultipleWarningRows++;
                }
            }
            // Each question is asked only when its count is nonzero, and declining stops before
            // any background work, so nothing is written. For example, with one failing row and
            // one warned row among three, both dialogs appear in turn.
            if (nEmptyRows != 0)
            {
                string message = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translation.ConfirmEmptySegments"), nEmptyRows);
                if (MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.YesNo) == DialogResult.No) return false;
            }

            if (nMultipleWarningRows != 0)
            {
                // showing a more generic message
                string message = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translation.ConfirmSyncConflicts"), nMultipleWarningRows);

                // Unlike the first dialog, which aborts only on an explicit No, this one aborts on
                // any answer other than OK.
                if (MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.OKCancel) != DialogResult.OK) return false;
            }
            return true;
        }

        //--------------------------------------------------------------------------------------------------
        private void confirmSelection()
        {
            // Runs the background pass through the base class with a progress dialog titled by the
            // resource string.
            execInBackgroundWithProgress(new SimpleProcessingDelegate(confirmSelectionInBackround),
                RentaZo.Common.RentaZoResourceManager.Instance.GetString("Translation.ConfirmingSegments"));
        }

        //--------------------------------------------------------------------------------------------------
        private void confirmSelectionInBackround()
        {
            updateProgressLabelText((translationDocument != null) ? translationDocument.DisplayName : string.Empty);
            rememberedConfirmationItems.Clear();
            // wasActive records that BeginBatchAddEntry succeeded, so the finally block ends the
            // batch session and marks rows only when a session was begun.
            bool wasActive = false;
            // These flags keep the user's answer to the source-equals-target dialog for the rest
            // of the pass; after Confirm or ConfirmWhereDiffernent the dialog is not shown again.
            bool confirmIfSameAsSource = false;
            bool ignoreEqualSrcTargetSegments = false;
            ConfirmableCheck predicate = new ConfirmableCheck();

            // The full undo copy is opened before any change. The finally block closes it with the
            // confirm message, and the generic catch closes it with a failure message before
            // rethrowing.
            translationDocument.DataAccessor.OpenFullCopy();
            try
            {
                TMGlobalInfo entryInfo = TranslationMemoryManager.Instance.GetPrimaryInfo(translationControl.Document.TranslationEnv.LanguagePair.Target.LangCode).GenericGlobalInfo as TMGlobalInfo;
                TranslationMemoryManager.Instance.BeginBatchAddEntry(entryInfo);
                wasActive = true;

                int[] indexes = translationControl.GetSelectedRowIndexes();
                // Both progress maxima equal the number of selected rows, and each loop path steps
                // once per row, except a Stop answer, which breaks out.
                setMaxProgressForAll(indexes.Length);
                setMaxProgress(indexes.Length);

                foreach (int index in indexes)
                {
                    // Same check as the pre-check, evaluated again here. Rows that fail it or
                    // carry warnings get only a progress step, since the user was already told
                    // about them.
                    translationDocument.DataAccessor.CallConstPredicateOnRow(index, predicate);

                    // warnings can come from syncing and document importing as well
                    bool hasWarning = translationDocument.DataAccessor.GetWarningsCountDocumentSync(index, 1) > 0;

                    // Only confirmable rows without warnings reach the TM.
                    if (predicate.Result && !hasWarning)
                    {
                        // if source is identical to target, ask for confirmation
                        if (!confirmIfSameAsSource && translationDocument.DataAccessor.SourceEqualTargetForConfirm(index))
                        {
                            if (ignoreEqualSrcTargetSegments)
                            {
                                stepProgress(false);
                                // Returning on cancel still runs the finally block. That block
                                // ends the batch, marks rows already remembered and closes the
                                // undo copy. Buffered entries not yet applied are dropped, and
                                // auto-propagation does not run.
                                if (cancelled) return;
                                continue;
                            }

                            bool bStop = false;

                            SourceEqTargetConfirmForm dialog = new SourceEqTargetConfirmForm();
                            // The dialog is shown modally through the progress form from the
                            // background thread.
                            progressForm.ShowDialogFromBackgroundThread(dialog);

                            // A Choice matching no case leaves both flags unchanged, so this row
                            // is confirmed and the dialog can appear again for the next such row.
                            switch (dialog.Choice)
                            {
                                case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
                                        confirmIfSameAsSource = true;
                                    break;
                                case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
                                    ignoreEqualSrcTargetSegments = true;
                                    // The current row is skipped after the switch, with progress
                                    // stepped and the cancel check run.
                                    break;
                                case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
                                    bStop = true;
                                    break;
                            }

                            // Stop leaves the row loop but still reaches the final applyBatch and
                            // auto-propagation, so rows buffered earlier are stored.
                            if (bStop)
                                break;

                            if (ignoreEqualSrcTargetSegments)
                            {
                                stepProgress(false);
                                if (cancelled) return;
                                continue;
                            }
                        }

                        // The entry carries the converted source and target, the current time, the
                        // document name, the manager's EntryInfo and the neighbouring sources as
                        // context. A neighbour that is not a Segment becomes null. The row index
                        // is stored with the entry so accepted entries can be mapped back to rows.
                        entryBatchContainer.Add(
                                    new TMEntry(RentaZo.Controls.GridSegmentConverter.ToCoreSegment(translationDocument.DataAccessor.GetSource(index)),
                                                RentaZo.Controls.GridSegmentConverter.ToCoreSegment(translationDocument.DataAccessor.GetTarget(index)),
                                                false, false,
                                                DateTime.Now,
                                                translationDocument.Name,
                                                TranslationMemoryManager.Instance.EntryInfo,
                                                (translationDocument.DataAccessor.GetPrecedingSource(index) is RentaZo.Common.Segment preceding ? RentaZo.Controls.GridSegmentConverter.ToCoreSegment(preceding) : null),
                                                (translationDocument.DataAccessor.GetFollowingSource(index) is RentaZo.Common.Segment following ? RentaZo.Controls.GridSegmentConverter.ToCoreSegment(following) : null)),
                                                index);

                        // Flushes as soon as the container reaches
                        // GlobalApplicationData.BatchSize.
                        if (entryBatchContainer.IsFull())
                            this.applyBatch();
                    }
                    stepProgress(false);
                    if (cancelled) return;
                }
                // Flushes the remaining partial batch so its rows are in
                // rememberedConfirmationItems before auto-propagation reads them.
                this.applyBatch();

                // do autopropagate.
                actuallyPropagated = translationDocument.AutoPropagate(rememberedConfirmationItems.ToArray(), true);
            }
            catch (RentaZo.TMEngineWrapper.TMReadOnlyException)
            {
                // For read-only or exclusive-access TM or TB and for unauthorized access, the user
                // is warned, finalMessage is set and the progress form is cancelled. The exception
                // is not rethrown.
                MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMReadOnly"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                finalMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMReadonly");

                if (progressForm != null)
                    progressForm.Cancel();
            }
            catch (RentaZo.TBEngineWrapper.TBReadOnlyException)
            {
                MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBReadOnly"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                finalMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBReadonly");

                if (progressForm != null)
                    progressForm.Cancel();
            }
            catch (RentaZo.TMEngineWrapper.TMExclusionException)
            {
                MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMExclusion"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                finalMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen");

                if (progressForm != null)
                    progressForm.Cancel();
            }
            catch (RentaZo.TBEngineWrapper.TBExclusionException)
            {
                MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBExclusion"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                finalMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TBExclusiveOpen");

                if (progressForm != null)
                    progressForm.Cancel();
            }
            catch (RentaZo.Security.UnAuthorizedAccessException)
            {
                MessageBox.Show(ownerForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMUnAuthorizedEx"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                finalMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.UnAuthorizedAccessException");

                if (progressForm != null)
                    progressForm.Cancel();
            }
            catch (Exception e)
            {
                // Any other exception closes the undo copy with a failure message and is rethrown;
                // the finally block then closes the copy only if HasFullUndoCopy still holds.
                translationDocument.DataAccessor.CloseFullCopy(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.FailedOperation"));

                throw e;
            }
            finally
            {
                // Marking runs after EndBatchAddEntry and also after a cancel or a handled
                // exception, so rows the TM accepted are confirmed even when the pass stopped
                // early.
                if (wasActive)
                {
                    TranslationMemoryManager.Instance.EndBatchAddEntry();
                    this.markBatchContainerItemsConfirmed();
                }

                string message;
                // actuallyPropagated stays false whenever auto-propagation did not run, which
                // selects the plain confirm message.
                if (actuallyPropagated)
                {
                    message = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ConfirmAutoProp");
                }
                else
                {
                    message = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm");
                }

                if (translationDocument.DataAccessor.HasFullUndoCopy)
                    translationDocument.DataAccessor.CloseFullCopy(message);
     
                // For example, if 120 entries were handed over and 117 were returned, the error
                // reports 3 of 120.
                if (entriesAdded != entriesAddedSuccessfully)
                    signalError(string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("ConfirmController.FinalErrorMessage"), entriesAdded - entriesAddedSuccessfully, entriesAdded));
            }
        }

        //--------------------------------------------------------------------------------------------------
        // apply current partially filled batch immediately
        // we have to do this before applying further operations on the TM such as autopropagation
        #region private void applyBatch()
        private void applyBatch()
        {
            // addBatchToTM gives the number of entries the TM returned, and the first that many
            // buffered rows are treated as stored.
            int itemCountAdded = this.addBatchToTM();
            this.rememberBatchContainerItemsConfirmed(itemCountAdded);

            // Counts must be taken before Clear. For example, a batch of 50 with 48 returned adds
            // 50 and 48, and remembers the first 48 indexes.
            entriesAdded += entryBatchContainer.Count;
            entriesAddedSuccessfully += itemCountAdded;

            // cleanup for next batch
            entryBatchContainer.Clear();
        }
        #endregion

        #region IMAP: TM start
        //--------------------------------------------------------------------------------------------------
        private int addBatchToTM()
        {
            // The length of the array returned by BatchAddEntry is taken as the accepted count.
            return TranslationMemoryManager.Instance.BatchAddEntry((TMEntry[])entryBatchContainer.Objects).Length;
        }
        #endregion

        //--------------------------------------------------------------------------------------------------
        private void rememberBatchContainerItemsConfirmed(int itemCountAdded)
        {
            // Indices is parallel to the buffered entries, so position i maps entry i back to its
            // grid row.
            for (int i = 0; i < itemCountAdded; i++)
            {
                rememberedConfirmationItems.Add(entryBatchContainer.Indices[i]);
            }
        }

        //--------------------------------------------------------------------------------------------------
        private void markBatchContainerItemsConfirmed()
        {
            // Every remembered row is confirmed in the document, in the order its batch was
            // stored.
            for (int i = 0; i < rememberedConfirmationItems.Count; i++)
            {
                translationDocument.ConfirmEntry(rememberedConfirmationItems[i], false, true);
            }
        }

        //--------------------------------------------------------------------------------------------------
        override protected void handleCancel()
        {
            // Base cancellation handling runs first, then the TM manager is told to cancel its
            // current operation.
            base.handleCancel();

            TranslationMemoryManager.Instance.CancelOperation(true);
        }

        //====================================================================================================
        // ConfirmableCheck
        //====================================================================================================
        #region ConfirmableCheck
        private class ConfirmableCheck : IConstRowPredicate
        {
            /// <summary>
            /// Written by Visit and read right after each CallConstPredicateOnRow call.
            /// </summary>
            public bool Result = false;
            public void Visit(TranslationRowData trd)
            {
                // A row is confirmable only when its target has text and it is neither locked nor
                // read-only.
                this.Result = !trd.TargetSegment.IsTextEmpty() && !trd.Status.Locked && !trd.Status.IsReadonly();
            }
        }
        #endregion

    }
}
