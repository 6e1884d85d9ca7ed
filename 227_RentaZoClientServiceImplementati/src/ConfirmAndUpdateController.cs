/*
 * Runs a confirm-and-update job over a set of translation documents. A document iterator feeds
 * rows to the base confirm job, which filters them with TranslationStatusIsOk and passes each
 * accepted row to AddItemToBatchContainer. That method resolves a user name, adds the row to the
 * single translation memory through a build session when one is open, and marks unlocked rows
 * confirmed in the document. The iterator's language-change callback opens the build session per
 * target language, and the session is committed when the language changes again or on dispose, so
 * entries are batched per language. All counters accumulate in one result object returned by
 * GetResult.
 */
using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.Project;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using Bridarix.Utils.Application.ErrorHandling;
using Bridarix.Utils.Application;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.ClientService.Implementation
{
    class ConfirmAndUpdateController : ConfirmAllJobBase<INoGuiContext>               
    {
        /// <summary>
        /// Counters for the whole run. Skipped starts at the total segment count in
        /// CreateScopeManager and is reduced once for each row handed to AddItemToBatchContainer.
        /// </summary>
        private readonly ConfirmAndUpdateResult confAndUpdResult = new ConfirmAndUpdateResult();
        private readonly TranslationDocument[] documents;
        private readonly ConfirmAndUpdateOptions options;
        private readonly TMHandler tmHandler;

        /// <summary>
        /// The iterator's start callback sets this and its close callback clears it.
        /// AddItemToBatchContainer reads its accessor for context and confirmation, so rows must
        /// arrive only while a document is active.
        /// </summary>
        private TranslationDocument currentDocument;
        /// <summary>
        /// Custom metadata attached to every TM entry. It stays empty unless custom values were
        /// given and a TM is present.
        /// </summary>
        private TMEntryMetadata metaCustomProperties;

        /// <summary>
        /// Open between a target language change and the next commit. It is null when the handler
        /// has no TM, and then rows are confirmed but not stored.
        /// </summary>
        private BuildSession activeBuildSession;

        public ConfirmAndUpdateController(TranslationDocument[] documents, TMHandler tmHandler, ConfirmAndUpdateOptions options)
        {
            this.tmHandler = tmHandler;
            this.documents = documents;
            this.options = options;
            // Normalised to empty so the fallback user name used for entries and confirmation is
            // never null.
            if (options.UserName == null)
                options.UserName = "";

            metaCustomProperties = new TMEntryMetadata();
            // Single() in the block below requires the handler to hold exactly one TM; with more
            // than one it throws.
            if (options.CustomMetaValues != null && tmHandler.Any())
            //if custom meta values exist we need to retrieve the meta scheme from a TM
            {
                metaCustomProperties = TMHandler.GetCustomMetas(
                    options.CustomMetaValues,
                    TMOperationsHelper.GetMetaScheme(((HrInfo)tmHandler.Single().Info).Directory));       //if sb deletes the TM in the meantime, code will crash,
                                                                              //but since the user will be working on documents and tms
                                                                              //the doc info will be locked and nobody can delete that tm
            }

            perDocResult = new ConfirmAllResultPerDocInfo();
            perLangResult = new ConfirmAllResultPerLangInfo() { Language = "eng" };
        }

        protected override void doDispose()
        {
            // Commits the session of the last target language before base disposal; without this
            // the final batch would stay uncommitted.
            EndBatchAddEntry();
            base.doDispose();
        }

        private void targetLanguageChanged(LanguagePair newLangPair)
        {
            // Commits the previous language's entries before a session is opened for the new pair.
            // The pair itself is not passed to the TM call.
            EndBatchAddEntry();
            if (tmHandler.Any())
            {
                activeBuildSession = tmHandler.Single().TMObject.GetBuildSession(LifecycleManagedResourceTag.TMBatchAddConfirm);
            }
        }

        protected override void EndBatchAddEntry()
        {
            if (activeBuildSession != null)
            {
                activeBuildSession.Commit();
                activeBuildSession.TryDispose();
            }
            // Clearing the field makes a second call a no-op, so disposing after a language change
            // does not commit twice.
            activeBuildSession = null;
        }

        protected override IScopeManager CreateScopeManager()
        {
            // Example: two documents with 10 and 5 segments give Skipped = 15; if 12 rows are
            // later added, 3 remain as skipped. Rows that fail are still subtracted here and
            // counted in Failed.
            this.confAndUpdResult.Skipped = documents.Sum(d => d.DocumentInfo.AllSegmentCount);

            // Locked rows are included so TranslationStatusIsOk can accept them under the
            // locked-segments option. The close callback also sets docEndReached for the base job.
            return new DocumentsIterator(documents, true, d => currentDocument = d, d => { currentDocument = null; this.docEndReached = true; })
            {
                TargetLanguageChangedCallback = this.targetLanguageChanged
            };
        }

        protected override bool TranslationStatusIsOk(RowDecoration decoration)
        {
            // An unlocked row passes only when its state matches a state flag set in
            // SegmentsToStoreInMemory; any other state returns false.
            if (!decoration.Locked)
            {
                if (decoration.TranslationState == TranslationStates.PartiallyEdited && (this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateSegmentsTranslationState) != 0)
                    return true;
                if (decoration.TranslationState == TranslationStates.Proofread && (this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateSegmentsProofreadState) != 0)
                    return true;
                // Reviewer1Confirmed is gated by the same proofread flag as Proofread.
                if (decoration.TranslationState == TranslationStates.Reviewer1Confirmed && (this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateSegmentsProofreadState) != 0)
                    return true;
                if (decoration.TranslationState == TranslationStates.ManuallyConfirmed && (this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateSegmentsConfirmedState) != 0)
                    return true;
                // Pre-translated rows qualify only as full matches, with a match rate of 100 or
                // more. For example, a 99 percent pre-translation is rejected even with the flag
                // set.
                if (decoration.TranslationState == TranslationStates.PreTranslated && decoration.MatchRate >= 100 && (this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateSegmentsFullMatchesState) != 0)
                    return true;
            }
            else if ((this.options.SegmentsToStoreInMemory & TranslationUpdateSegments.UpdateLockedSegments) != 0)
                return true;

            // A locked row passes whenever the locked-segments flag is set, regardless of its
            // state; without that flag it falls through to here.
            return false;
        }

        protected override bool ItemIsReadonly(IScopeItem item)
        {
            // Locked rows count as read-only for the base job.
            return item.Decoration.Locked;
        }

        protected override bool ItemSourceEqualTargetForConfirm(IScopeItem item)
        {
            // No row is treated as source-equals-target here.
            return false;
        }

        protected override void ConfirmSourceEqTarget()
        {
            confirmSourceEqTarget = true;
        }

        protected override void AddItemToBatchContainer(IScopeItem item)
        {
            // Decremented before any work, so a row counts as handled even if storing it fails.
            confAndUpdResult.Skipped--;     // AddEntry will count the others

            string username = this.options.UserName;
            // With AlwaysSetConfAndUpdUserName the options' name is used. Other behaviours take
            // the name recorded for the chosen role and fall back to the options' name when that
            // is null or empty; e.g. FromReviewer1 on a row no reviewer committed uses
            // options.UserName.
            if (this.options.UserNameBehavior != ConfirmAndUpdateOptions.UserNamePropagationBehavior.AlwaysSetConfAndUpdUserName)
            {
                if (this.options.UserNameBehavior == ConfirmAndUpdateOptions.UserNamePropagationBehavior.FromTranslator)
                    username = item.Decoration.GetTranslatorCommitUserName();
                else if (this.options.UserNameBehavior == ConfirmAndUpdateOptions.UserNamePropagationBehavior.FromReviewer1)
                    username = item.Decoration.GetReviewer1CommitUserName();
                else if (this.options.UserNameBehavior == ConfirmAndUpdateOptions.UserNamePropagationBehavior.FromReviewer2)
                    username = item.Decoration.GetReviewer2CommitUserName();

                if (string.IsNullOrEmpty(username))
                    username = this.options.UserName;
            }

            try
            {
                // add entry only if tmHandler has TM
                if (activeBuildSession != null)
                {
                    // Creation and modification both get the current UTC time and the resolved
                    // user. A missing subject, domain, client or project becomes an empty string,
                    // and the neighbouring source rows give the entry its context.
                    var newEntry = new TMEntry(
                        item.SourceSegment,
                        item.TargetSegment,
                        false,      // Add* methods set this
                        false,      // Add* methods set this
                        Roles.Undefined, // Add* methods set this
                        DateTime.UtcNow,
                        username,
                        DateTime.UtcNow,
                        username,
                        options.Subject ?? "",
                        options.Domain ?? "",
                        options.Client ?? "",
                        options.Project ?? "",
                        item.DocumentInfo.DisplayName,
                        this.currentDocument.Accessor.GetPrecedingSource(item.RowIndex),
                        this.currentDocument.Accessor.GetFollowingSource(item.RowIndex),
                        item.Meta.ContextId,
                        metaCustomProperties
                    );

                    // The storage behaviour rejects new properties and new pick-list values and
                    // fails on a property of the wrong type.
                    var result = activeBuildSession.AddEntry(
                        newEntry,
                        TMStorageBehavior.CreateConfirm(
                            TMNewPropertyBehavior.Reject,
                            TMNewPickListValueBehavior.Reject,
                            TMBadPropertyTypeBehavior.Fail)
                    );

                    // Storage change values other than these three are not counted.
                    switch (result.StorageChange)
                    {
                        case TMStorageChanges.NewEntryAdded:
                            this.confAndUpdResult.NewEntries++;
                            break;
                        case TMStorageChanges.ExistingEntryChanged:
                            this.confAndUpdResult.ExistingEntryChanged++;
                            break;
                        case TMStorageChanges.ExistingEntryKept:
                            this.confAndUpdResult.ExistingEntryKept++;
                            break;
                    }
                }

                // Checked against the live document row rather than the item's decoration. Locked
                // rows may be stored in the TM but keep their state, and confirmation runs even
                // when there is no TM.
                if (!currentDocument.Document[item.RowIndex].Decoration.Locked)
                    this.currentDocument.Accessor.SetTranslationStateConfirmed(item.RowIndex, this.currentDocument.Accessor.UserRoleForConfirmation(item.RowIndex), username, false, false);
            }
            catch (Exception exc)
            {
                // Any exception from building, storing or confirming the row counts as one
                // failure.
                this.confAndUpdResult.Failed++;

                ContinueMode continueMode = new ContinueMode();
                // Only a severity other than Ignore is passed to the global exception handler; an
                // ignored error leaves just the Failed count.
                ErrorSeverity configuredSeverity = ExceptionHandlerHelper.CheckIfHasCritical(exc, null, ref continueMode);
                if (configuredSeverity == ErrorSeverity.Ignore)
                {
                    ; // ignore
                }
                else
                {
                    ExceptionHandler.Instance.ProcessException(exc);
                }
            }
        }

        /// <summary>
        /// Empty because each row is stored and confirmed as soon as it reaches
        /// AddItemToBatchContainer.
        /// </summary>
        protected override void ApplyBatch()
        {
        }

        protected override bool BeforeExecuteConfirm()
        {
            // Always lets the confirm run start.
            return true;
        }

        /// <summary>
        /// Every row goes to AddItemToBatchContainer, which confirms it and adds it to the TM only
        /// when tmHandler holds one.
        /// </summary>
        protected override bool DoNotUpdateTM
        {
            get { return false; }
        }

        protected void UpdateTMRepository()
        {
        }

        protected override void AfterExecuteConfirm()
        {
        }        

        /// <summary>
        /// Returns the live result object, so values read before the run finishes are partial.
        /// </summary>
        internal ConfirmAndUpdateResult GetResult()
        {
            return confAndUpdResult;
        }
    }
}
