/*
 * Clears target translations for rows in a user-chosen scope at one of three levels.
 * ExecuteClearTranslation wraps the constructor in a suspend and resume of document GUI refreshes.
 * The constructor shows the dialog, asks for a second confirmation at the All level, then runs
 * clearTranslationForScope either as a background job with progress for document-wide scopes or
 * inline for the others, and redraws the affected views. For each qualifying row,
 * clearTranslationForScope resets the state, inserted match and propagated flag, removes LQA
 * errors and target comments, empties the target, and stores freshly computed QA errors and
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.QA;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using Bridarix.Utils;

namespace RentaZo.Project
{
    public class ClearTranslationController : AsyncProcessingBase
    {
        /// <summary>
        /// Decides which non-empty or started rows get cleared: All clears them all, and
        /// UnconfirmedSegments keeps ManuallyConfirmed, Reviewer1Confirmed and Proofread rows.
        /// </summary>
        public enum ClearTranslationLevel
        {
            All,
            UnconfirmedSegments,
            /// <summary>
            /// The default level. It clears only pretranslated rows below 100% and rows in the
            /// AssembledFromFragments state.
            /// </summary>
            UnconfirmedFuzzyOrAssembled
        }

        /// <summary>
        /// Scope and level come from the dialog in the constructor and are read by
        /// clearTranslationForScope.
        /// </summary>
        Scope scope;
        ClearTranslationLevel level;
        ProjectDocument projectDocument;

        /// <summary>
        /// True for document-level scopes; it picks the background run over the inline call and
        /// guards every progress call in this class.
        /// </summary>
        bool useProgressBar = false;

        public static void ExecuteClearTranslation(Form ownerForm, ProjectDocument projectDocument)
        {
            // Checked before the try because the finally block reads projectDocument.ProjectGuid.
            if (projectDocument == null)
            {
                throw new ArgumentNullException("projectDocument");
            }
            try
            {
                GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);
                var clearTranslationController = new ClearTranslationController(ownerForm, projectDocument);
            }
            finally
            {
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Private; all the work happens here. On dialog cancel or warning cancel it returns
        /// without touching rows, and the caller still fires the refresh event.
        /// </summary>
        ClearTranslationController(Form ownerForm, ProjectDocument projectDocument)
            : base(ownerForm)
        {
            using (var dialog = new ClearTranslationForm())
            {
                // The dialog opens preset to the default level.
                dialog.Level = ClearTranslationLevel.UnconfirmedFuzzyOrAssembled;
                dialog.ShowDialog(ownerForm);
                if (dialog.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
                this.scope = dialog.Scope;
                // Clearing everything needs an extra OK/Cancel confirmation; Cancel returns before
                // level is stored.
                if (dialog.Level == ClearTranslationLevel.All)
                {
                    string text = RentaZoResourceManager.Instance.GetString("Project.ClearTranslationController.ClearAllTranslations.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("Project.ClearTranslationController.ClearAllTranslations.Caption");
                    DialogResult result = MessageBox.Show(ownerForm, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                this.level = dialog.Level;
            }

			this.projectDocument = projectDocument;
			// Scopes that cover whole documents or sets of documents run in the background with
			// progress; the remaining scopes, such as selections, run inline.
			this.useProgressBar = (this.scope == Scope.Document) || (
                this.scope == Scope.Project || this.scope == Scope.ActiveDocument ||
                this.scope == Scope.SelectedDocuments || this.scope == Scope.OpennedDocuments
                ||
                this.scope == Scope.SpecifiedDocuments || this.scope == Scope.SpecifiedViews
            );

            if (useProgressBar)
            {
                execInBackgroundWithProgress(
                    clearTranslationForScope,
                    RentaZoResourceManager.Instance.GetString("Project.ClearTranslationController.ClearTranslationController.Caption1"));

                // After the background run, every loaded document that has a control is redrawn as
                // a TranslationControl, and the current project document raises its
                // translation-status-changed notification.
                foreach (ProjectTranslationDocumentInfo info in projectDocument.TranslationInfos)
                {
                    if (info.Document != null)
                    {
                        if (info.Document.DocumentControl != null)
                        {
                            ((TranslationControl)info.Document.DocumentControl).UpdateView();
                        }
                    }
                }

                Application.ClientApplication.Instance.CurrentProjectDocument.OnTranslationStatusChanged();
            }
			else
			{
				// The inline path redraws only the active document's control, and only if it is a
				// TranslationControl.
				this.clearTranslationForScope();

				var translationControl = Application.ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl;
				if (translationControl != null)
				{
					translationControl.UpdateView();
				}
			}
        }

        private void clearTranslationForScope()
        {
            // All rows are walked through one ScopeManager; DocumentBeforeClosed is an empty end
            // callback.
            ScopeManagerOptions scopeOptions = new ScopeManagerOptions(
                new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentProcessStarted),
                new ScopeManager.TranslationDocumentProcessingDelegate(this.DocumentBeforeClosed),
                projectDocument,
                null, false, true);

            using (ScopeManager scopeManager = new ScopeManager(scope, scopeOptions, false)
            {
                UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ClearTranslations", null)
			})
			{
                // The overall bar is sized only when a progress window is used.
                if (useProgressBar)
                {
                    this.setMaxProgressForAll(scopeManager.NumberOfSegmentsInScope);
                    this.resetProgress(true);
                }

				foreach (ScopeManager.ScopeItem item in scopeManager)
				{
					// Read-only rows are skipped without a progress step or a cancel check.
					if (!item.TranslationDocument.Accessor.IsReadonly(item.RowIndex, null, null, null))
					{
                        ushort state = item.Decoration.TranslationState;
                        // Rows with an empty target and NotStarted state have nothing to clear. They
                        // are skipped, including the progress step and the cancel check.
                        if ((!item.TargetSegment.FinalView.IsEmpty) || (state != (ushort)TranslationState.NotStarted))
                        {
                            // confirm means this row will be cleared; it starts true, which is the
                            // All behaviour, and the level checks below can only turn it off.
                            bool confirm = true;
                            // At the UnconfirmedSegments level, ManuallyConfirmed, Reviewer1Confirmed and
                            // Proofread rows are kept.
                            if (level == ClearTranslationLevel.UnconfirmedSegments && (state == (ushort)TranslationState.ManuallyConfirmed || state == (ushort)TranslationState.Proofread || state == (ushort)TranslationState.Reviewer1Confirmed))
                            {
                                confirm = false;
                            }
                            // At the default level only PreTranslated rows below 100 and
                            // AssembledFromFragments rows are cleared; e.g. PreTranslated at 95 is
                            // cleared, PreTranslated at 100 is kept, and ManuallyConfirmed falls
                            // to the default branch and is kept.
                            if (level == ClearTranslationLevel.UnconfirmedFuzzyOrAssembled)
                            {
                                switch (state)
                                {
                                    case (ushort)TranslationState.PreTranslated:
                                    case (ushort)TranslationState.AssembledFromFragments:
                                        if (state == (ushort)TranslationState.PreTranslated && item.Decoration.MatchRate >= 100)
                                        {
                                            confirm = false;
                                        }
                                        break;
                                    default:
                                        confirm = false;
                                        break;
                                }
                            }

                            if (confirm)
                            {
                                DocumentAccessor target = item.TranslationDocument.Accessor;
                                // State, inserted match and propagated flag are reset before the
                                // target content is changed.
                                target.SetTranslationStateNotConfirmed(item.RowIndex, (ushort)TranslationState.NotStarted);
                                target.SetInsertedMatch(item.RowIndex, null);
                                target.SetPropagated(item.RowIndex, false);

                                bool anyLqaDataDeleted = false;

                                // If there's an LQA data on the target, delete that too
                                if (target[item.RowIndex].Decoration.LQAErrors.Count > 0)
                                {
                                    anyLqaDataDeleted = true;
                                    // Error IDs are gathered first so that DeleteLQAError is not
                                    // called while the row's LQAErrors collection is being
                                    // enumerated.
                                    List<Guid> lqaErrorsToClear = new List<Guid>();
                                    foreach (var lqaError in target[item.RowIndex].Decoration.LQAErrors)
                                    {
                                        lqaErrorsToClear.Add(lqaError.ErrorID);
                                    }
                                    foreach (Guid guid in lqaErrorsToClear)
                                    {
                                        target.DeleteLQAError(item.RowIndex, guid);
                                    }
                                }

                                // Clear comments on the target
                                if (target[item.RowIndex].Decoration.Comments.Count > 0)
                                {
                                    // Only target comments not already deleted are taken; they are
                                    // merged back as deleted copies from AsDeleted rather than
                                    // dropped, and source comments are left alone.
                                    List<Comment> commentsToBeDeleted = new List<Comment>();
                                    foreach (var comm in target[item.RowIndex].Decoration.Comments)
                                    {
                                        if (comm.AppliesTo == CommentAppliesTo.Target && !comm.IsDeleted)
                                        {
                                            commentsToBeDeleted.Add(comm.AsDeleted());
                                        }
                                    }
                                    anyLqaDataDeleted = anyLqaDataDeleted || commentsToBeDeleted.Count > 0;
                                    target.MergeComments(item.RowIndex, commentsToBeDeleted);
                                }

                                // PurgeUnownedRanges runs only when this row lost at least one LQA
                                // error or target comment.
                                if (anyLqaDataDeleted)
                                {
                                    target.PurgeUnownedRanges(item.RowIndex);
                                }

                                CoreStructures.Segment seg = CoreStructures.Segment.Empty;
                                target.SetTarget(item.RowIndex, seg);

                                // Update error/warning cache
                                QAEnvironment qaEnv = new QAEnvironment(
                                    item.TranslationDocument.TranslationEnv.LanguagePair,
                                    item.TranslationDocument.TranslationEnv.QAConfigurationManager.Config,
                                    item.TranslationDocument.TranslationEnv.NonTranslatableManager,
                                    item.TranslationDocument.TranslationEnv.VeldeViklationManager,
                                    null,    // no TB
                                    null,    // Do not do fuzzy lookups                            
                                    item.TranslationDocument.TranslationEnv.QAConfigurationManager as IQANumberRecognitionPatternStore);

                                List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();
                                List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();

                                CheckableUnit unit = new CheckableUnit(item.TranslationDocument.Accessor, item.RowIndex, item.TranslationDocument.Accessor.GetTagDefinitionForRow(item.RowIndex));

                                // The stored errors and warnings are replaced with what
                                // QASegmentCheckService reports for the emptied target, so QA
                                // marks tied to the old translation do not remain.
                                QASegmentCheckService.ProcessSegment(unit, ref errors, ref warnings, qaEnv, true);

                                target.SetErrors(item.RowIndex, errors);
                                target.SetWarnings(item.RowIndex, warnings);
                            }


                            // Progress and cancel apply only to rows that passed the
                            // empty-and-NotStarted test; returning on cancel keeps every row
                            // already cleared.
                            if (useProgressBar)
                            {
                                this.stepProgress(false);
                            }
                            if (this.cancelled)
                            {
                                return;
                            }
                        }
					}
				}
			}
        }

        /// <summary>
        /// Start callback: shows the document name and resets the per-document bar, only when a
        /// progress window is used.
        /// </summary>
        private void DocumentProcessStarted(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
        {
            if (useProgressBar)
            {
                this.updateProgressLabelText(doc.Name);
                this.setMaxProgress(segmCount);
                this.resetProgress(false);
            }
        }

        /// <summary>
        /// Empty end callback, needed because ScopeManagerOptions takes a second delegate.
        /// </summary>
        private void DocumentBeforeClosed(TranslationDocument doc, int segmCount, CoreStructures.IDocumentInfo documentInfo)
        {
        }
    }
}
