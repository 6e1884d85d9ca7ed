/*
 * Lets the user pick a new translation state in a dialog and applies it to segment rows in a
 * chosen scope as a background job with progress. Execute suspends document GUI-refresh events and
 * runs the constructor. The constructor shows the dialog, saves the chosen options and builds a
 * ScopeManager whose per-document start and end callbacks write progress lines. executeChange then
 * walks every scope item, filters rows by lock, current state, proofreader role and read-only
 * status, and hands the survivors to changeSegmentStatus. Two skip counters, shared by
 * executeChange and changeSegmentStatus, are reported as one warning after the walk.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.Controls.Async;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Translation.Data.LockSegment;

namespace RentaZo.Project
{
	public class ChangeSegmentStatusController : AsyncProcessingBase
    {
        /// <summary>
        /// Scope picked in the dialog; besides selecting rows, it decides whether per-document log
        /// lines are written, which they are not for Selection, SelectionAndSubsegments and
        /// ActiveSegment.
        /// </summary>
        private Scope scope;
        /// <summary>
        /// Assigned in the constructor's using block and read by executeChange, so executeChange
        /// can only run while that block is open.
        /// </summary>
        private ScopeManager scopeManager;
        private ProjectDocument projectDocument;
        private ChangeSegmentStatusOptions options;

        /// <summary>
        /// Counts proofread rows left unchanged because the current user is not the row's
        /// proofreader; reported at the end of executeChange.
        /// </summary>
        private int skippedRowsDueProofreadStatus = 0;
        /// <summary>
        /// Counts rows that would have become PreTranslated but have a match rate of 0 or less;
        /// incremented only in changeSegmentStatus.
        /// </summary>
        private int skippedRowDueZeroPreTransMatchRate = 0;

        /// <summary>
        /// Throws when the application has no current project document. The finally block resumes
        /// and fires the Document refresh even when the dialog is cancelled or the work throws, so
        /// views are refreshed once after the whole run.
        /// </summary>
        public static void Execute(Form ownerForm, ProjectDocument projectDoc)
        {
            if (Application.ClientApplication.Instance.CurrentProjectDocument == null)
            {
                throw new ApplicationException("No open project!");
            }
            try
            {
                Controls.GUIChangeTracker.Instance.SuspendEvent(Controls.GUIRefreshCategories.Document);
                new ChangeSegmentStatusController(ownerForm, projectDoc);
            }
            finally
            {
                Controls.GUIChangeTracker.Instance.ResumeEvent(Controls.GUIRefreshCategories.Document);
                Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(Controls.GUIRefreshCategories.Document, projectDoc.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Private, so the work starts only through Execute. On Cancel it returns early, leaving
        /// options and scope unset and processing nothing.
        /// </summary>
        private ChangeSegmentStatusController(Form ownerForm, ProjectDocument projDoc)
            : base(ownerForm)
        {
            // Set before the background run; both a per-document maximum (setMaxProgress) and a
            // whole-scope maximum (setMaxProgressForAll) are driven later.
            this.simpleProgressMode = false;
            this.projectDocument = projDoc;
            ScopeManagerOptions scopeOptions;
            using (ChangeSegmentStatusForm dlg = new ChangeSegmentStatusForm())
            {
                dlg.ShowDialog(ownerForm);
                if (dlg.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
                // The chosen options are written to the options file before any row is touched, so
                // they persist even if the run is later cancelled.
                Bridarix.Utils.SerializationHelper.SerializeXML(dlg.Options, ChangeSegmentStatusOptions.OptionsFilePath);
                this.options = dlg.Options;
                this.scope = dlg.Scope;
            }

            // DocumentProcessStarted and DocumentProcessEnded are the ScopeManager's start and end
            // callbacks for each document; projectDocument supplies the project.
            scopeOptions = new ScopeManagerOptions(
                new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentProcessStarted),
                new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentProcessEnded),
                projectDocument,
                null, false, true);

            // execInBackgroundWithProgress is called inside this using block, so the manager stays
            // alive for the whole walk in executeChange and is disposed only after it returns.
            using (this.scopeManager = new ScopeManager(this.scope, scopeOptions, false)
            {
                UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ChangeSegmentStatus", null)
			})
			{
				string totalTitle = RentaZoResourceManager.Instance.GetString("Project.ChangeSegmentStatusController.ProgressTitle");
                this.execInBackgroundWithProgress(new SimpleProcessingDelegate(this.executeChange), totalTitle);
			}
        }

        /// <summary>
        /// Called by the ScopeManager as each document starts; it resets the per-document bar to
        /// that document's segment count and, for document-level scopes, opens a log line for it.
        /// </summary>
        private void DocumentProcessStarted(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
        {
            if (this.scope != Scope.Selection && this.scope != Scope.SelectionAndSubsegments && this.scope != Scope.ActiveSegment)
            {
                this.appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("Project.ChangeSegmentStatusController.ChangigSegmentStatus"), doc.Name));
                this.appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
            }
            this.setMaxProgress(segmCount);
            resetProgress(false);
        }

        /// <summary>
        /// Completes the log entry opened in DocumentProcessStarted with "Done" plus a newline, for
        /// the same document-level scopes.
        /// </summary>
        private void DocumentProcessEnded(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
        {
            if (this.scope != Scope.Selection && this.scope != Scope.SelectionAndSubsegments && this.scope != Scope.ActiveSegment)
            {
                this.appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Done") + "\n");
            }
        }

        /// <summary>
        /// Runs as the background work; the overall bar is sized to every segment in scope before
        /// the walk.
        /// </summary>
        private void executeChange()
        {
            this.setMaxProgressForAll(scopeManager.NumberOfSegmentsInScope);
            this.resetProgress(true);

            foreach (ScopeManager.ScopeItem item in scopeManager)
            {
                // Locked rows are never changed, but they still step the progress bar below.
                if (!item.Decoration.Locked)
                {
                    // With a state filter a row qualifies only if its current state matches a
                    // ticked option; e.g. with only Edited ticked, a PartiallyEdited row goes on
                    // and a PreTranslated row is passed over without being counted.
                    if (!options.AllRowsInScope)
                    {
                        if (options.Confirmed && item.Decoration.TranslationState == (ushort)TranslationState.ManuallyConfirmed
                        || options.Reviewer1Confirmed && item.Decoration.TranslationState == (ushort)TranslationState.Reviewer1Confirmed
                        || options.Edited && item.Decoration.TranslationState == (ushort)TranslationState.PartiallyEdited
                        || options.PreTranslated && item.Decoration.TranslationState == (ushort)TranslationState.PreTranslated
				        || options.Proofread && item.Decoration.TranslationState == (ushort)TranslationState.Proofread)
                        {
                            // Proofread rows also need the current user to be the row's
                            // proofreader; otherwise they are counted as skipped. Read-only rows
                            // are passed over without counting.
                            if (options.Proofread && item.Decoration.TranslationState == (ushort)TranslationState.Proofread)
                            {
                                if (!item.TranslationDocument.Accessor.UserIsProofreader(item.RowIndex))
                                {
                                    skippedRowsDueProofreadStatus++;
                                }
                                else if (!item.TranslationDocument.Accessor.IsReadonlyWithoutLocking(item.RowIndex, null))
                                {
                                    this.changeSegmentStatus(item.TranslationDocument, item.RowIndex);
                                }
                            }
                            else if (!item.TranslationDocument.Accessor.IsReadonlyWithoutLocking(item.RowIndex, null))
                            {
                                this.changeSegmentStatus(item.TranslationDocument, item.RowIndex);
                            }
                        }
                    }
                    else //options.AllRowsInScope == true;
                    {
                        // With no filter every unlocked row qualifies, but proofread rows still
                        // need the proofreader check.
                        if (item.Decoration.TranslationState == (ushort)TranslationState.Proofread)
                        {
                            if (!item.TranslationDocument.Accessor.UserIsProofreader(item.RowIndex))
                            {
                                skippedRowsDueProofreadStatus++;
                            }
                            else if (!item.TranslationDocument.Accessor.IsReadonlyWithoutLocking(item.RowIndex, null))
                            {
                                this.changeSegmentStatus(item.TranslationDocument, item.RowIndex);
                            }
                        }
                        else
                        {
                            // This branch checks IsReadonlyWithoutLocking, like the
                            // filtered branch and the proofread branch.
                            if (!item.TranslationDocument.Accessor.IsReadonlyWithoutLocking(item.RowIndex, null))
                            {
                                this.changeSegmentStatus(item.TranslationDocument, item.RowIndex);
                            }
                        }
                    }
                }

                // Progress steps once per scope item, changed or not; cancel is checked after each
                // step, and returning here also skips the summary below.
                this.stepProgress(false);
                if (this.cancelled)
                {
                    return;
                }
            }

            // Adds one warning and writes a line per non-zero counter; e.g. 3 zero-match-rate rows
            // and 0 proofread skips yield only the match-rate line.
            if (skippedRowDueZeroPreTransMatchRate > 0 || skippedRowsDueProofreadStatus > 0)
            {
                warningCount++;
                this.appendProgressLine("\n\n");
                System.Text.StringBuilder log = new System.Text.StringBuilder();
                if (skippedRowDueZeroPreTransMatchRate > 0)
                {
                    log.AppendLine(string.Format(RentaZoResourceManager.Instance.GetString("Project.ChangeSegmentStatusController.SkippedRowsDuePreTransMatchRate"), skippedRowDueZeroPreTransMatchRate));
                }
                if (skippedRowsDueProofreadStatus > 0)
                {
                    log.AppendLine(string.Format(RentaZoResourceManager.Instance.GetString("Project.ChangeSegmentStatusController.SkippedRowsDueProofreadStatus"), skippedRowsDueProofreadStatus));
                }
                this.setProgressLastLineText(log.ToString(), RentaZo.Controls.Job.JobProgressLogHelper.GetDrawingColor(Common.Job.ProgressLogColor.Default));
            }
        }

        /// <summary>
        /// Applies options.NewTranslationState to one row along one of three paths: PreTranslated,
        /// a confirmed state, or any other state.
        /// </summary>
        private void changeSegmentStatus(TranslationDocument transDoc, int row)
        {
            // PreTranslated is only applied to rows with a match rate above 0; e.g. a row with
            // match rate 0 is left as it is and adds 1 to the skip counter.
            if (options.NewTranslationState == (ushort)TranslationState.PreTranslated)
            {
                if (transDoc.Accessor[row].Decoration.MatchRate > 0)
                {
                    transDoc.Accessor.SetTranslationStateNotConfirmed(row, (ushort)TranslationState.PreTranslated);
                }
                else
                {
                    skippedRowDueZeroPreTransMatchRate++;
                }
            }
            else if (options.NewTranslationState == (ushort)TranslationState.ManuallyConfirmed ||
                options.NewTranslationState == (ushort)TranslationState.Reviewer1Confirmed || 
                options.NewTranslationState == (ushort)TranslationState.Proofread)
            {
                // For ManuallyConfirmed, Reviewer1Confirmed or Proofread the chosen state value
                // itself is not passed; the row is confirmed with the role from
                // UserRoleForConfirmation and the project's CreatedBy value.
                transDoc.Accessor.SetTranslationStateConfirmed(
                    row,
                    transDoc.Accessor.UserRoleForConfirmation(row),
                    projectDocument.CreatedBy, 
                    false, 
                    false, 
                    null);
            }
            else
            {
                // Every other state is set directly as a not-confirmed state.
                transDoc.Accessor.SetTranslationStateNotConfirmed(row, options.NewTranslationState);
            }
        }
    }
}
