/*
 * Runs a lock or unlock pass over the segments of a local project as a job with a progress form,
 * filling in the hooks of LockUnlockSegmentsJobBase from one LockUnlockSettings object. Execute
 * suspends document refresh events, builds the job and runs it, then resumes the events and fires
 * one change notification. CreateScopeManager picks the rows either from an explicit list of
 * document GUIDs or from the scope in the settings. The other overrides answer per-row questions,
 * such as whether a row can be locked or meets the chosen conditions, and carry out per-row
 * actions through the document accessor.
 */
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.Logic;
using RentaZo.Project.Telemetry;
using RentaZo.Translation;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project
{
    public class LocalLockUnlockJob : LockUnlockSegmentsJobBase<IGuiContextOwnerForm>
    {

        /// <summary>
        /// Project whose translation documents are changed; it also supplies the source language
        /// code and the repetition info used by the row checks.
        /// </summary>
        ProjectDocument projectDocument;
        /// <summary>
        /// Documents the job is limited to. The private constructor leaves this null, and
        /// CreateScopeManager then uses settings.Scope instead.
        /// </summary>
        private List<Guid> documentGuids;
        /// <summary>
        /// Read by every override below; the public constructor fills it with its own copy built
        /// from a LockSegmentsSettings.
        /// </summary>
        private LockUnlockSettings settings;

        public static void Execute(Form ownerForm, ProjectDocument projectDoc, LockUnlockSettings settings)
        {
            LocalLockUnlockJob job;
            // Checks the application's currently open project, not projectDoc. The check comes
            // before the try block, so a throw here happens before events are suspended and there
            // is nothing to resume.
            if ((object)((IClientApplication)ClientApplication.Instance).CurrentProjectDocument == null)
                throw new ApplicationException("No open project!");
            try
            {
                // Suspends document refresh events so row changes made while the job runs don't
                // each trigger a GUI refresh.
                GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);
                job = new LocalLockUnlockJob(projectDoc, settings);
                // Runs the job under a progress form owned by ownerForm; the cast gives the base
                // job type the executer accepts.
                ClientJobExecuter.ExecuteWithProgressForm<IGuiContextOwnerForm>((JobBaseWithExecutionContext<IGuiContextOwnerForm>)job, ownerForm, false, false);
            }
            finally
            {
                // Runs even when the job throws, so document events are never left suspended. A
                // single change event for the project then lets the GUI refresh once.
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDoc.ProjectGuid, (object)null);
            }
        }

        /// <summary>
        /// Lock/Unlock segments within a project with rentaZo Interface
        /// </summary>
        /// <param name="projectDoc">the project</param>
        /// <param name="settings">Contains the settings for Lock/Unlock</param>
        private LocalLockUnlockJob(ProjectDocument projectDoc, LockUnlockSettings settings) : base(settings.LockSegments)
        {
            projectDocument = projectDoc;
            this.settings = settings;
        }

        /// <summary>
        /// Lock/Unlock segments within a project with rentaZo Interface
        /// </summary>
        /// <param name="projectDoc">the project</param>
        /// <param name="documentGuids">guids of documents, which should be modified with this lock jobs</param>
        /// <param name="settings">Contains the settings for Lock/Unlock</param>
        public LocalLockUnlockJob(ProjectDocument projectDoc, List<Guid> documentGuids, LockSegmentsSettings settings) : base(settings.LockSegments)
        {
            projectDocument = projectDoc;
            this.documentGuids = documentGuids;
            // Copies the settings field by field. Scope is not set here, because with a document
            // list CreateScopeManager builds the scope from documentGuids. LockUnlockRev1Confirmed
            // maps to LockUnlockReviewer1Confirmed.
            this.settings = new LockUnlockSettings()
            {
                LockSegments = settings.LockSegments,
                ConditionalLock = settings.ConditionalLock,
                LockUnlockConfirmed = settings.LockUnlockConfirmed,
                LockUnlockProofread = settings.LockUnlockProofread,
                LockUnlockReviewer1Confirmed = settings.LockUnlockRev1Confirmed,
                LockUnlockPreTranslated = settings.LockUnlockPreTranslated,
                LockUnlockRepetitions = settings.LockUnlockRepetitions,
                LockUnlockNonRepetitions = settings.LockUnlockNonRepetitions,
                LockUnlockDifferentLanguage = settings.LockUnlockDifferentLanguage,
                DifferentLanguageMinSegmentLength = settings.DifferentLanguageMinSegmentLength
            };
        }

        /// <summary>
        /// Adapter with the callback shape that ScopeManagerOptions takes. It drops the document
        /// object and info and forwards the name together with the stored scope and lock flag.
        /// </summary>
        private void documentProcessStarted(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo) =>
            DocumentProcessStarted(doc.Name, segmCount, settings.Scope, settings.LockSegments);

        private void documentProcessEnded(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo) =>
            DocumentProcessEnded(doc.Name, settings.Scope, settings.LockSegments);

        /// <summary>
        /// Forwards to the base progress handling only for scopes other than Project,
        /// SelectedDocuments and HidePreviewSegments. For example, with Scope.Project nothing is
        /// reported per document, while any other scope reaches base.DocumentProcessStarted.
        /// </summary>
        protected override void DocumentProcessStarted(string docName, int segmCount, Scope scope, bool lockSegments)
        {
            switch (scope)
            {
                case Scope.Project:
                case Scope.SelectedDocuments:
                    break;
                default:
                    if (scope == Scope.HidePreviewSegments)
                        break;
                    else
                        base.DocumentProcessStarted(docName, segmCount, scope, lockSegments);
                    break;
            }
        }

        /// <summary>
        /// Uses the same filter as DocumentProcessStarted, so for a given scope the start and end
        /// notifications are either both skipped or both forwarded.
        /// </summary>
        protected override void DocumentProcessEnded(string docName, Scope scope, bool lockSegments)
        {
            switch (scope)
            {
                case Scope.Project:
                case Scope.SelectedDocuments:
                    break;
                default:
                    if (scope == Scope.HidePreviewSegments)
                        break;
                    else
                        base.DocumentProcessEnded(docName, scope, lockSegments);
                    break;
            }
        }

        protected override IScopeManager CreateScopeManager()
        {
            // Both branches share these options, which route each document's start and end through
            // the adapters above.
            var options = new ScopeManagerOptions(documentProcessStarted, documentProcessEnded, projectDocument);
            if (documentGuids != null)
            {
                // Keeps the project's TranslationInfos whose DocumentGuid is in the list, in
                // project order. GUIDs not found in the project are ignored, duplicates in the
                // list add nothing, and an empty list gives a scope with no documents.
                return new ScopeManager(projectDocument.TranslationInfos.Where(d => documentGuids.Contains(d.DocumentGuid)).ToArray(), options)
                {
                    // The undo message is set only in this branch, from a localized string chosen
                    // by whether the job locks or unlocks.
                    UndoMessage = settings.LockSegments
                    ? Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.LockSegments")
                    : Common.RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UnlockSegments")
                };
            }
            else
            {
                // Without a document list, the scope manager is built from the scope value held in
                // the settings.
                return new ScopeManager(settings.Scope, options);
            }
        }

        /// <summary>
        /// Expects items of type ScopeManager.ScopeItem from the scope manager created above and
        /// reads the answer from that item's document accessor.
        /// </summary>
        protected override bool CanLockSegments(IScopeItem scopeItem) => 
            (scopeItem as ScopeManager.ScopeItem).TranslationDocument.Accessor.CanLockSegments;

        /// <summary>
        /// ConditionalLock is also used by GetLockUnlockRowConditionType, where it takes precedence
        /// over the different-language option.
        /// </summary>
        protected override bool IsConditionalLockSelected() => settings.ConditionalLock;

        protected override bool IsLockUnlockDifferentLanguageSelected() => settings.LockUnlockDifferentLanguage;

        /// <summary>
        /// A row qualifies when any selected condition holds: one of the chosen translation states
        /// according to the base check, or a repetition status that matches a selected repetition
        /// option. For example, with only LockUnlockRepetitions set, a repeated row passes whatever
        /// its state; with both repetition options set, every row passes.
        /// </summary>
        protected override bool CheckTheConditionalRowRequirements(IScopeItem scopeItem)
        {
            var item = scopeItem as ScopeManager.ScopeItem;
            bool rowConditionalLockReq = base.MeetsTheRowOneOfTheConditionalLockRequirements(settings.LockUnlockConfirmed, settings.LockUnlockProofread, settings.LockUnlockPreTranslated, settings.LockUnlockReviewer1Confirmed, item.Decoration.TranslationState);
            // Repetition info is looked up by document GUID and row ID, not by row index.
            bool cond4 = settings.LockUnlockNonRepetitions && !projectDocument.TranslationDocRepetitionInfo[item.TranslationDocument.DocumentGuid, item.RowID].IsRepetition;
            bool cond5 = settings.LockUnlockRepetitions && projectDocument.TranslationDocRepetitionInfo[item.TranslationDocument.DocumentGuid, item.RowID].IsRepetition;

            return rowConditionalLockReq || cond4 || cond5;
        }

        /// <summary>
        /// The result is the negation of MatchesLanguage, so it is true when the source segment
        /// does not match the project's source language. The minimum segment length from the
        /// settings is passed to that test.
        /// </summary>
        protected override bool CheckIfTheSourceSegmentMatchesSourceLanguage(IScopeItem scopeItem) =>
            !scopeItem.SourceSegment.MatchesLanguage(projectDocument.SourceLangCode, settings.DifferentLanguageMinSegmentLength);

        /// <summary>
        /// Writes the row's source segment into its target, then marks the row not confirmed,
        /// passing the fixed value 2000.
        /// </summary>
        protected override void CopySourceToTarget(IScopeItem scopeItem)
        {
            (scopeItem as ScopeManager.ScopeItem).TranslationDocument.Accessor.SetTarget(scopeItem.RowIndex, scopeItem.SourceSegment);
            (scopeItem as ScopeManager.ScopeItem).TranslationDocument.Accessor.SetTranslationStateNotConfirmed(scopeItem.RowIndex, (ushort)2000);
        }

        /// <summary>
        /// Locks the row when settings.LockSegments is true and unlocks it when false, then reports
        /// one processed row under the document's name.
        /// </summary>
        protected override void SetLocked(IScopeItem scopeItem)
        {
            (scopeItem as ScopeManager.ScopeItem).TranslationDocument.Accessor.SetLocked(scopeItem.RowIndex, this.settings.LockSegments, true, (ILockSegmentChecker)null);
            base.IncreaseTheProcessedSegmentCountForDocument((scopeItem as ScopeManager.ScopeItem).TranslationDocument.DocumentInfo.Name);
        }

        protected override void SendTelemetryData()
        {
            // The logger is optional; if no IRentazoTelemetryLogger is registered, nothing is
            // sent.
            var rentazoTelemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            if (rentazoTelemetryLogger != null)
            {
                // LockUnlockProofread is reported as Reviewer2ConfirmedRows. ConditionalLock and
                // LockUnlockDifferentLanguage appear only through the condition type.
                var eventData = new LockUnlockSegmentsEvent
                {
                    AppName = "rentaZo",
                    Scope = settings.Scope,
                    LockSegments = settings.LockSegments,
                    LockUnlockRowConditionType = GetLockUnlockRowConditionType(),
                    TranslatorConfirmedRows = settings.LockUnlockConfirmed,
                    Reviewer1ConfirmedRows = settings.LockUnlockReviewer1Confirmed,
                    Reviewer2ConfirmedRows = settings.LockUnlockProofread,
                    PreTranslatedRows = settings.LockUnlockPreTranslated,
                    RepetitionRows = settings.LockUnlockRepetitions,
                    NonRepetitionRows = settings.LockUnlockNonRepetitions,
                    DifferentLanguageMinSegmentLength = settings.DifferentLanguageMinSegmentLength
                };
                rentazoTelemetryLogger.TrackEvent(eventData);
            }
        }
        /// <summary>
        /// Conditional lock takes precedence: with both ConditionalLock and
        /// LockUnlockDifferentLanguage set, the result is Conditional; with only the latter,
        /// DifferentLanguage; with neither, AllRows.
        /// </summary>
        protected override LockUnlockRowConditionTypes GetLockUnlockRowConditionType()
        {
            if (settings.ConditionalLock)
                return LockUnlockRowConditionTypes.Conditional;
            return settings.LockUnlockDifferentLanguage ? LockUnlockRowConditionTypes.DifferentLanguage : LockUnlockRowConditionTypes.AllRows;
        }
    }
}
