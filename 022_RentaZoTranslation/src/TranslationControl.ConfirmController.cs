/*
 * Confirms the translation grid's selected rows in bulk. Each confirmable row becomes a
 * translation memory entry, entries go to the project memory in batches, and the rows whose
 * entries were accepted are marked confirmed and auto-propagated together. Execute only builds a
 * ConfirmController, whose constructor does the whole job: prepareConfirmation asks about rows
 * that will be skipped, then confirmSelection runs confirmSelectionInBackround with a progress
 * dialog. Row indices accepted per batch collect in rememberedConfirmationItems. The finally block
 * of the background method ends the memory batch, marks those rows, closes the undo copy and
 * reports entries that failed to add.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel.Security;

using RentaZo.Controls.Async;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using RentaZo.Security;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation {
    public class ConfirmController : AsyncProcessingBase {
        #region static stuff
        /// <summary>
        /// The controller instance is not kept; its constructor starts all of the work.
        /// </summary>
        public static void Execute( Form ownerForm, TranslationControl translationControl ) {
            if( translationControl == null )
                throw new ArgumentNullException( "translationControl" );

            ConfirmController controller = new ConfirmController( ownerForm, translationControl );
        }
        #endregion

        private TranslationControl translationControl;
        private TranslationDocument translationDocument;
        private ObjectBatchContainer<TMEntry> entryBatchContainer;

        //serves for remembering indices of items that were confirmed at the early part of the function
        //(when the batch container reached its max capacity) as opposed to the remaining items
        //when the endless transaction is finished
        List<int> rememberedConfirmationItems = new List<int>();


        #region private constructor
        private ConfirmController( Form ownerForm, TranslationControl translationControl ) : base( ownerForm ) {
            // Batch capacity comes from AppConfigData.BatchSize; with a size of 50 and 120
            // confirmable rows, full batches are applied at 50 and 100 rows and the last 20 go in
            // after the loop.
            entryBatchContainer = new ObjectBatchContainer<TMEntry>( RentaZo.Common.Application.AppConfigData.BatchSize );

            this.ownerForm = ownerForm;
            this.translationControl = translationControl;
            this.translationDocument = translationControl.Document;

            // Exceptions from the prompts or from starting the background run go to the global
            // handler, with its second argument true, instead of escaping to the caller.
            try {
                if( !prepareConfirmation() )
                    return;

                confirmSelection();
            } catch( Exception exc ) {
                ExceptionHandler.Instance.ProcessException( exc, true );
            }
        }

        /// <summary>
        /// common confirmable row checks
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool ConfirmableCheck(DocumentAccessor acc, int rowIndex)
        {
            // prepareConfirmation counts the rows failing this check, and the background loop
            // skips them.
            return !acc[rowIndex].Target.FinalView.IsEmpty && !acc[rowIndex].Decoration.Locked && !acc.IsReadonly(rowIndex);
        }

        private bool prepareConfirmation() {
            int emptyTargetCount = 0;
            int syncProblemCount = 0;

            // This first pass only counts and changes nothing, so declining either prompt ends the
            // operation before any undo copy or memory batch is opened.
            int[] selectedIndexes = translationControl.GetSelectedRowIndexes();
            foreach( int rowIndex in selectedIndexes) {
                if (!ConfirmableCheck(translationDocument.Accessor, rowIndex))
                    ++emptyTargetCount;
                if( translationDocument.Accessor[rowIndex].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.DocSyncConflict )
                    ++syncProblemCount;
            }

            // Yes continues, and those rows are then simply skipped; the count covers locked and
            // read-only rows too, not only empty targets.
            if (emptyTargetCount != 0) {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Translation.ConfirmEmptySegments"), emptyTargetCount);
                if (MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;
            }

            // Rows with a sync-conflict change mark are counted here and are later skipped by the
            // background loop even if the user chooses OK.
            if (syncProblemCount != 0) {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Translation.ConfirmSyncConflicts"), syncProblemCount);
                if (MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return false;
            }

            return true;
        }

        private void confirmSelection() {
            execInBackgroundWithProgress( confirmSelectionInBackround,
                RentaZoResourceManager.Instance.GetString( "Translation.ConfirmingSegments" ) );
        }

        private void confirmSelectionInBackround() {
            updateProgressLabelText( translationDocument != null ? translationDocument.DisplayName : String.Empty );
            rememberedConfirmationItems.Clear();
            bool openedTMBatchOperation = false;

            // The full undo copy opened here is closed on each path. The catch-all closes it with
            // the failed-operation label before rethrowing, and the finally block closes it when
            // HasFullUndoCopy still reports one.
            translationDocument.Accessor.OpenFullCopy();
            try {
                // bulk confirmation... begin operation
                TMGlobalInfo tmGlobalInfo = ProjectTMManager.Instance.GetPrimaryInfo( this.translationControl.Document.TranslationEnv.LanguagePair.Target.LangCode ).GenericGlobalInfo as TMGlobalInfo;
                ProjectTMManager.Instance.BeginBatchAddEntry( tmGlobalInfo, TMBatchAddReason.BatchConfirmSession );
                // Set only after BeginBatchAddEntry returns, so the finally block ends the memory
                // batch, and marks rows, only when one was begun.
                openedTMBatchOperation = true;

                int[] selectedIndexes = translationControl.GetSelectedRowIndexes();
                // Both limits equal the selection size because stepProgress runs once per selected
                // row, whether the row is queued or skipped.
                base.setMaxProgressForAll( selectedIndexes.Length );
                base.setMaxProgress(selectedIndexes.Length);

                // These hold the choices from the source-equals-target dialog for the rest of the
                // loop. The first stops further prompts; the second skips every later row whose
                // source equals its target without asking.
                bool confirmEqWarningDontShow = false;
                bool confirmEqWarningShowOnlyIfDifferent = false;

                foreach( int rowIndex in selectedIndexes ) {
                    bool isConfirmable = this.ConfirmableCheck(translationDocument.Accessor, rowIndex);
                    // True for rows carrying the sync-conflict change mark; those rows are passed
                    // over like unconfirmable ones.
                    bool confirmedAlready = ( translationDocument.Accessor[rowIndex].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.DocSyncConflict );

                    if( isConfirmable && !confirmedAlready ) {
                        // confirm dialog if src==trg
                        if( !confirmEqWarningDontShow && translationDocument.Accessor.SourceEqualTargetForConfirm( rowIndex ) ) {
                            if( confirmEqWarningShowOnlyIfDifferent ) {
                                base.stepProgress( false );
                                if( cancelled )
                                    return;
                                continue;
                            }

                            // Stop sets cancel and breaks out of the loop rather than returning,
                            // so rows already queued are still applied and auto-propagated after
                            // the loop.
                            bool cancel = false;
                            using( SourceEqTargetConfirmForm confirmDialog = new SourceEqTargetConfirmForm() ) {
                                // The dialog goes through the progress form because this method
                                // runs on the background worker, not on the UI thread.
                                this.progressForm.ShowDialogFromBackgroundThread( confirmDialog );
                                switch( confirmDialog.Choice ) {
                                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Confirm:
                                        confirmEqWarningDontShow = true;
                                        break;
                                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.ConfirmWhereDiffernent:
                                        confirmEqWarningShowOnlyIfDifferent = true;
                                        // The current row is skipped after the using block, with
                                        // progress stepped and the cancel check run.
                                        break;
                                    case SourceEqTargetConfirmForm.ConfirmEqSourceBehavior.Stop:
                                        cancel = true;
                                        break;
                                }
                            }
                            if( cancel )
                                break;

                            if( confirmEqWarningShowOnlyIfDifferent ) {
                                base.stepProgress( false );
                                if( cancelled )
                                    return;
                                continue;
                            }
                        }

                        // The row index is stored beside the entry so that entries the memory
                        // accepts can later be traced back to their rows.
                        entryBatchContainer.Add(
                            new TMEntry(
                                    translationDocument.Accessor[rowIndex].Source,
                                    translationDocument.Accessor[rowIndex].Target,
                                    false, false, translationDocument.Accessor.UserRoleForTM( rowIndex ), DateTime.UtcNow,
                                    translationDocument.Accessor.GetDocumentFullPathForRow( rowIndex ),
                                    ProjectTMManager.Instance.EntryInfo,
                                    translationDocument.Accessor.GetPrecedingSource( rowIndex ),
                                    translationDocument.Accessor.GetFollowingSource( rowIndex ),
                                    translationDocument.Accessor[rowIndex].Meta.ContextId
                                 ),
                            rowIndex
                        );

                        if( entryBatchContainer.IsFull() ) {
                            this.applyBatch();
                        }
                    }

                    // A cancel returns before the pending partial batch is applied.
                    base.stepProgress( false );
                    if( cancelled )
                        return;
                }

                // Applies whatever is left after the last full batch, then auto-propagates from
                // all accepted rows. Propagation runs here, before the finally block marks those
                // rows confirmed, and a true result selects the combined confirm and propagate
                // undo label.
                applyBatch();

                actuallyPropagated = translationDocument.AutoPropagate(rememberedConfirmationItems.ToArray(), true);
            }
            catch (TMReadOnlyException) {
                // show message
                MessageBox.Show( ownerForm, RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TMReadOnly" ),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                // Each read-only, exclusion and access handler follows one pattern: inform the
                // user, set finalMessage, cancel the progress form and return. The finally block
                // still ends the batch and marks rows from batches already applied, but no
                // auto-propagation runs.
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.TMReadonly" );
                if( progressForm != null )
                    progressForm.Cancel();

                return;

            } catch ( TBReadOnlyException ) {
                // show message
                MessageBox.Show( ownerForm, RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TBReadOnly" ),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.TBReadonly" );
                if( progressForm != null )
                    progressForm.Cancel();

                return;

            } catch ( TMExclusionException ) {
                // show message
                MessageBox.Show( ownerForm, 
                    RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TMExclusion" ),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.TMExclusiveOpen" );
                if( progressForm != null )
                    progressForm.Cancel();

                return;

            } catch ( TBExclusionException ) {
                // show message
                MessageBox.Show( ownerForm,
                    RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TBExclusion" ),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.TBExclusiveOpen" );
                if( progressForm != null )
                    progressForm.Cancel();
                return;
            }
            catch ( UnAuthorizedAccessException ) {
                // show message
                MessageBox.Show( ownerForm, RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TMUnAuthorizedEx" ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.UnAuthorizedAccessException" );
                if( progressForm != null )
                    progressForm.Cancel();

                return;
            } catch( SecurityAccessDeniedException ) {
                MessageBox.Show( ownerForm, RentaZoResourceManager.Instance.GetString( "TranslationControl.ConfirmSegment.TMUnAuthorizedEx" ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZoResourceManager.Instance.GetString( "Common.ExceptionHandler.UnAuthorizedAccessException" );
                if( progressForm != null )
                    progressForm.Cancel();

                return;
            } catch( NotAuthenticatedSecurityException notAuthenticatedSecurityException ) {
                // The text is derived from the exception type and used both for the message box
                // and for finalMessage.
                MessageBox.Show( ownerForm, RentaZo.Common.Application.ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType( notAuthenticatedSecurityException ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                finalMessage = RentaZo.Common.Application.ExceptionHandlerHelper.GetLocalizedExceptionInfoBasedOnType( notAuthenticatedSecurityException );
                if( progressForm != null )
                    progressForm.Cancel();

                return;
            } catch( Exception exc ) {
                // Any other exception gets the failed-operation undo label and is rethrown; the
                // finally block runs after this and still ends an open memory batch.
                translationDocument.Accessor.CloseFullCopy( RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.FailedOperation", null ) );
                throw exc;
            } finally {
                if ( openedTMBatchOperation ) {
                    ProjectTMManager.Instance.EndBatchAddEntry();

                    // Rows are marked only after EndBatchAddEntry, and only those that the memory
                    // accepted in an applied batch.
                    markBatchContainerItemsConfirmed();
                }

                string confirmationUndoString;
                if( actuallyPropagated )
                    confirmationUndoString = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.ConfirmAutoProp", null );
                else
                    confirmationUndoString = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Confirm", null );

                if( translationDocument.Accessor.HasFullUndoCopy )
                    translationDocument.Accessor.CloseFullCopy( confirmationUndoString );

                // The counts differ when BatchAddEntry accepts fewer entries than it was given;
                // with 120 sent and 118 accepted, the message reports 2 of 120.
                if( entriesAdded != entriesAddedSuccessfully )
                    signalError( string.Format( RentaZoResourceManager.Instance.GetString( "ConfirmController.FinalErrorMessage" ), entriesAdded - entriesAddedSuccessfully, entriesAdded ) );
            }
        }

        private void applyBatch() {
            // BatchAddEntry returns the positions, within the current batch, of the entries it
            // accepted; the totals are updated before Clear empties the container for the next
            // rows.
            int[] itemIndicesAdded = addBatchToTM();
            rememberBatchContainerItemsConfirmed(itemIndicesAdded);
            entriesAdded += entryBatchContainer.Count;
            entriesAddedSuccessfully += itemIndicesAdded.Length;
            entryBatchContainer.Clear();
        }

        private int[] addBatchToTM() {
            return ProjectTMManager.Instance.BatchAddEntry( entryBatchContainer.Objects );
        }

        private void rememberBatchContainerItemsConfirmed(int[] itemIndicesAdded) {
            foreach( int itemIndex in itemIndicesAdded ) {
                // Maps a batch position to its row index; for a batch holding rows 4, 7 and 9 with
                // positions 0 and 2 accepted, rows 4 and 9 are remembered.
                rememberedConfirmationItems.Add(entryBatchContainer.Indices[itemIndex]);
            }
        }

        private void markBatchContainerItemsConfirmed() {
            for( int i = 0; i < rememberedConfirmationItems.Count; i++ ) {
                // suppress propagation, because we do bulk propagate at the end of the process
                translationDocument.ConfirmEntry( rememberedConfirmationItems[ i ], false, true );
            }
        }
        #endregion

        #region extra status information
        /// <summary>
        /// Running totals across all batches of entries sent to the memory and entries it accepted,
        /// compared in the finally block.
        /// </summary>
        int entriesAdded = 0;
        int entriesAddedSuccessfully = 0;
        /// <summary>
        /// Set from AutoPropagate after the last batch; it stays false on every early return, which
        /// selects the plain confirm undo label.
        /// </summary>
        bool actuallyPropagated = false;

        #endregion

        /// <summary>
        /// Besides the base cancellation, the memory manager is also asked to cancel its operation.
        /// </summary>
        protected override void handleCancel() {
            base.handleCancel();
            ProjectTMManager.Instance.CancelOperation( true );
        }
    }
}
