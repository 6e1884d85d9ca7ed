/*
 * Copies source text into empty target segments of a project's translation documents, then reruns
 * the QA checks on each row it changes. The static entry point shows a scope dialog. It then runs
 * the copy either inline or under a progress form, depending on the chosen scope, and holds back
 * translation memory GUI refresh events until the end. A second constructor takes an explicit list
 * of document GUIDs instead of a scope, and its caller must invoke DoJob itself. A ScopeManager
 * yields the rows to visit, and its per-document callback resets the progress counters.
 */
namespace RentaZo.Project {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using RentaZo.Application;
    using RentaZo.CoreStructures;
    using RentaZo.Common;
    using RentaZo.Common.Job;
    using RentaZo.Common.Project;
    using RentaZo.Controls;
    using RentaZo.Controls.Job;
    using RentaZo.Translation;
    using RentaZo.QA;
    using RentaZo.TranslationEnvironment;
    using RentaZo.TranslationEnvironment.Common;


    public class CopySourceToTargetController : JobBaseWithExecutionContext<IGuiContextOwnerForm> {
        /// <summary>
        /// Set only from the dialog in the private constructor; DoJob uses it only when no document
        /// GUID list was given.
        /// </summary>
        private Scope scope;
        private ProjectDocument projectDocument;

        /// <summary>
        /// Non-null only when the public constructor is used, which makes DoJob filter the
        /// project's documents by these GUIDs instead of using the scope.
        /// </summary>
        private List<Guid> documentGuids;
        /// <summary>
        /// Stays false on the public-constructor path, so that path updates no progress counters.
        /// </summary>
        private bool useProgressbar;

        public static void Execute(Form ownerForm, ProjectDocument projectDoc) {
            // Only the presence of the application's current project is checked here; the passed
            // projectDoc is what the refresh event is fired for.
            if (ClientApplication.Instance.CurrentProjectDocument == null)
                throw new ApplicationException("No open project!");
            try {
                // The finally block resumes the suspended events and fires one change event for
                // the project even when the dialog is cancelled or the job throws.
                GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.TranslationMemory);
                // The constructor does all the work, showing the dialog and running the job before
                // it returns.
                new CopySourceToTargetController(ownerForm, projectDoc);
            } finally {
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.TranslationMemory);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationMemory,
                    projectDoc.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Standard constructor
        /// </summary>
        private CopySourceToTargetController(Form ownerForm, ProjectDocument projDoc) {
            this.projectDocument = projDoc;

            // show dialog
            using (var cstForm = new CopySourceToTargetForm()) {
                cstForm.ShowDialog(ownerForm);
                // On cancel, scope stays unset and no job runs.
                if (cstForm.DialogResult == DialogResult.Cancel) return;
                this.scope = cstForm.Scope;
            }

            // The progress form is used only for scopes other than AllDocuments, Selection and
            // Document; for those three, DoJob runs synchronously on the calling thread.
            this.useProgressbar = scope != Scope.AllDocuments && scope != Scope.Selection &&
                !(scope == Scope.Document);
            if (!useProgressbar) {
                // kick off work directly
                this.DoJob();
            } else {
                // define job
                this.JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance
                    .GetString("Project.CopySourceToTargetController.ProgressTitle");

                ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);
            }
        }

        /// <summary>
        /// Runs nothing itself; a later DoJob call works on the listed documents and reports no
        /// progress.
        /// </summary>
        public CopySourceToTargetController(ProjectDocument projDoc, List<Guid> documentGuids) {
            this.projectDocument = projDoc;
            this.documentGuids = documentGuids;
        }

        /// <summary>
        /// Depending on Clien invocation it runs in a transaction or with Progressbar
        /// </summary>
        public override void DoJob() {
            ScopeManagerOptions options = new ScopeManagerOptions(this.documentProcessStarted, null, this.projectDocument,
                null);

            ScopeManager scopeManager;
            // A document GUID list takes precedence over the scope, and only that path sets an
            // undo message; duplicate GUIDs change nothing because the list is only used in a
            // Contains test.
            if (this.documentGuids != null) {
                scopeManager = new ScopeManager(this.projectDocument.TranslationInfos
                    .Where(d => this.documentGuids.Contains(d.DocumentGuid)).ToArray(), options, false);
                scopeManager.UndoMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CopySource");
            } else {
                scopeManager = new ScopeManager(this.scope, options, false);
            }

            using (scopeManager) {
                if (useProgressbar) {
                    // The global maximum counts every segment in scope, matching the per-item
                    // increment below, which runs whether or not a row was changed.
                    this.JobInfo.MaxGlobalProgress = scopeManager.NumberOfSegmentsInScope;
                    this.JobInfo.CurrentGlobalProgress = 0;
                    this.JobInfo.CurrentProgress = 0;
                }

                foreach (ScopeManager.ScopeItem scopeItem in scopeManager) {
                    // Note: if already reviewed, there are still empty segments with a reviewed status, which SHOULD be overwritten
                    if (!scopeItem.Decoration.Locked &&
                        !scopeItem.TranslationDocument.Accessor.IsReadonly(scopeItem.RowIndex) &&
                        scopeItem.TargetSegment.FinalView.IsEmpty) {
                        ushort tstate = scopeItem.Decoration.TranslationState;
                        if (tstate == RentaZo.CoreStructures.TranslationStates.NotStarted ||
                            tstate == RentaZo.CoreStructures.TranslationStates.PartiallyEdited) {
                            // After copying, the row is marked PartiallyEdited and not confirmed,
                            // and its propagated flag and inserted match are cleared.
                            var sourceSegmentCopy = scopeItem.SourceSegment;
                            scopeItem.TranslationDocument.Accessor.SetTarget(
                                scopeItem.RowIndex, sourceSegmentCopy);
                            scopeItem.TranslationDocument.Accessor.SetTranslationStateNotConfirmed(
                                scopeItem.RowIndex, RentaZo.CoreStructures.TranslationStates.PartiallyEdited);
                            scopeItem.TranslationDocument.Accessor.SetPropagated(scopeItem.RowIndex, false);
                            scopeItem.TranslationDocument.Accessor.SetInsertedMatch(scopeItem.RowIndex, null);

                            // * QA
                            QAEnvironment qaEnv = new QAEnvironment(scopeItem.TranslationDocument.TranslationEnv.LanguagePair,
                                scopeItem.TranslationDocument.TranslationEnv.QAConfigurationManager.Config,
                                scopeItem.TranslationDocument.TranslationEnv.NonTranslatableManager,
                                scopeItem.TranslationDocument.TranslationEnv.VeldeViklationManager,
                                null, // termbase
                                null, // projectFuzzy lookup
                                scopeItem.TranslationDocument.TranslationEnv.QAConfigurationManager);
                            List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();
                            List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();
                            CheckableUnit checkableUnit = new CheckableUnit(
                                scopeItem.TranslationDocument.Accessor,
                                scopeItem.RowIndex,
                                scopeItem.TranslationDocument.Accessor.GetTagDefinitionForRow(scopeItem.RowIndex)
                                );
                            QASegmentCheckService.ProcessSegment(
                                checkableUnit,
                                ref errors,
                                ref warnings,
                                qaEnv,
                                true);
                            scopeItem.TranslationDocument.Accessor.SetErrors(scopeItem.RowIndex, errors);
                            scopeItem.TranslationDocument.Accessor.SetWarnings(scopeItem.RowIndex, warnings);
                        }
                    }

                    // For example, with five segments in scope of which two are locked, the global
                    // counter still reaches five.
                    if (useProgressbar) {
                        ++this.JobInfo.CurrentGlobalProgress;
                        ++this.JobInfo.CurrentProgress;
                    }
                    // Cancellation is checked after each item; returning inside the using block
                    // still disposes the scope manager, and rows already changed stay changed.
                    if (this.JobInfo.IsCancelled) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Passed to ScopeManagerOptions as the document-start callback; it resets the per-document
        /// counter to that document's segment count while the global counter keeps running.
        /// </summary>
        private void documentProcessStarted(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo) {
            if (useProgressbar) {
                this.JobInfo.LogInfo(string.Format("{0} ({1})", doc.Name, doc.TargetLangCode));
                this.JobInfo.MaxProgress = segmCount;
                this.JobInfo.CurrentProgress = 0;
            }
        }
    }
}
