using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Project.Telemetry;

namespace RentaZo.Project.Logic
{
    /// <summary>
    /// An abstract class for unlocking and locking segments in a server project
    /// </summary>
    /// <typeparam name="TGuiContext">The type of the IGui</typeparam>
    public abstract class LockUnlockSegmentsJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// This contains the required information for the scope of the lock/unlock process
        /// </summary>
        protected IScopeManager scopeManager;

        /// <summary>
        /// Creates the scope manager
        /// </summary>
        /// <returns></returns>
        protected abstract IScopeManager CreateScopeManager();

        /// <summary>
        /// Checks whether the segments can be locked
        /// </summary>
        /// <param name="scopeItem">The scope item, which contains information about segments</param>
        /// <returns></returns>
        protected abstract bool CanLockSegments(IScopeItem scopeItem);

        /// <summary>
        /// Checks whether the 'Lock/unlock according to translation state' option is selected
        /// </summary>
        /// <returns></returns>
        protected abstract bool IsConditionalLockSelected();

        /// <summary>
        /// Checks whether the 'Lock/unlock if source and target language are different' option is selected
        /// </summary>
        /// <returns></returns>
        protected abstract bool IsLockUnlockDifferentLanguageSelected();

        /// <summary>
        /// Checks whether the conditional requirements are met for the given row
        /// </summary>
        /// <param name="scopeItem">An IScopeItem, which contains information about the currently processed row</param>
        /// <returns></returns>
        protected abstract bool CheckTheConditionalRowRequirements(IScopeItem scopeItem);

        /// <summary>
        /// Checks whether the source segment matches with the scope's source language
        /// </summary>
        /// <param name="scopeItem">An IScopeItem, which contains information about the style id and segment</param>
        /// <returns></returns>
        protected abstract bool CheckIfTheSourceSegmentMatchesSourceLanguage(IScopeItem scopeItem);

        /// <summary>
        /// Copies the source segment to the target
        /// </summary>
        /// <param name="scopeItem">An IScopeItem, which contains information about the style id and segment</param>
        protected abstract void CopySourceToTarget(IScopeItem scopeItem);

        /// <summary>
        /// Locks/Unlocks the segment
        /// </summary>
        /// <param name="scopeItem">An IScopeItem, which contains information about the style id and segment</param>
        protected abstract void SetLocked(IScopeItem scopeItem);

        /// <summary>
        /// Sends the required telemetry data
        /// </summary>
        protected abstract void SendTelemetryData();

        /// <summary>
        /// Getter for the lock unlock telemetry type
        /// </summary>
        /// <returns></returns>
        protected abstract LockUnlockRowConditionTypes GetLockUnlockRowConditionType();

        /// <summary>
        /// This contains each processed document name and the modified segment count in that document
        /// </summary>
        private Dictionary<string, int> lockedUnlockedSegmentsCount = new Dictionary<string, int>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lockSegments">if true, the segments will be locked, otherwise they will be unlocked</param>
        public LockUnlockSegmentsJobBase(bool lockSegments)
        {
            // set the progress bar text
            JobInfo.Description = lockSegments
                ? RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Lock.ProgressTitle")
                : RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.Unlock.ProgressTitle");
        }

        /// <summary>
        /// <see cref="JobBaseWithExecutionContext.DoJob"/>
        /// </summary>
        public override void DoJob()
        {
            // Both counters are reset so a rerun of the same job instance starts its progress from
            // zero.
            JobInfo.CurrentGlobalProgress = 0;
            JobInfo.CurrentProgress = 0;
            // The scope manager is stored in the field as well as the local, so overrides called
            // during the loop can reach it through the field; it is disposed when the loop ends or
            // the job is cancelled.
            using (IScopeManager scopeManager = this.scopeManager = CreateScopeManager())
            {
                // Global progress counts every segment in scope, including ones that are skipped,
                // so it matches the increment done for every item below.
                JobInfo.MaxGlobalProgress = this.scopeManager.NumberOfSegmentsInScope;

                foreach (IScopeItem scopeItem in scopeManager)
                {
                    if (CanLockSegments(scopeItem) == true)
                    {
                        // Without either option selected, every lockable row is worked on; the
                        // conditional option takes precedence over the language option.
                        bool canItBeWorkedOnAccordingToTheGivenConditions = true;
                        bool wasTargetSegmentPopulated = false;
                        if (IsConditionalLockSelected() == true)
                        {
                            // In conditional mode the target is never populated from the source,
                            // so wasTargetSegmentPopulated stays false.
                            canItBeWorkedOnAccordingToTheGivenConditions = CheckTheConditionalRowRequirements(scopeItem);
                        }
                        else if (IsLockUnlockDifferentLanguageSelected() == true)
                        {
                            // we skip empty source segments
                            if (scopeItem.SourceSegment.FinalView.IsEmptyText == false)
                            {
                                // One result drives both flags: a source that matches the source
                                // language is copied to an empty target and the row is then locked
                                // or unlocked. An empty source leaves both flags at their
                                // defaults, so the row is still locked or unlocked but nothing is
                                // copied.
                                wasTargetSegmentPopulated
                                    = canItBeWorkedOnAccordingToTheGivenConditions
                                        = CheckIfTheSourceSegmentMatchesSourceLanguage(scopeItem);
                            }
                        }

                        if (wasTargetSegmentPopulated == true)
                        {
                            // An existing target is never overwritten; the copy only fills an
                            // empty target.
                            if (scopeItem.TargetSegment.FinalView.IsEmpty == true)
                            {
                                // we just copy the source segment to the target segment
                                CopySourceToTarget(scopeItem);
                            }
                        }

                        if (canItBeWorkedOnAccordingToTheGivenConditions == true)
                        {
                            // we set the row to locked/unlocked
                            SetLocked(scopeItem);
                        }
                    }

                    // Progress advances for every item, including ones that cannot be locked, so
                    // per-document progress reaches the count set in DocumentProcessStarted.
                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++;

                    // Cancellation is checked after the current item has finished, so an item is
                    // never left half processed.
                    if (JobInfo.IsCancelled)
                    {
                        // Returning here skips SendTelemetryData, so a cancelled job sends no
                        // telemetry.
                        return;
                    }
                }
            }

            SendTelemetryData();
        }

        /// <summary>
        /// Checks whether the given row confirms at least one of the requirements, depending on the arguments
        /// </summary>
        /// <param name="lockUnlockConfirmed">True, is the row must be locked if the 'Confirmed' translation is set</param>
        /// <param name="lockUnlockProofread">True, is the row must be locked if the 'Proofread' translation is set</param>
        /// <param name="lockUnlockPreTranslated">True, is the row must be locked if the 'Pre-translated' translation is set</param>
        /// <param name="lockUnlockReviewer1Confirmed">True, is the row must be locked if the 'Reviewer1 confirmed' translation is set</param>
        /// <param name="translationState">Contains which translation state the document data store has for the given segment</param>
        /// <returns></returns>
        protected bool MeetsTheRowOneOfTheConditionalLockRequirements(bool lockUnlockConfirmed, bool lockUnlockProofread,
            bool lockUnlockPreTranslated, bool lockUnlockReviewer1Confirmed, ushort translationState)
        {
            // The four checks are independent; a row qualifies when any enabled state equals the
            // stored translation state. With every flag false the result is always false.
            bool isLockedConfirmed
                = lockUnlockConfirmed == true
                  && translationState == 3000;

            bool isLockedProofread
                = lockUnlockProofread == true
                  && translationState == 5000;

            bool isLockedPreTranslated
                = lockUnlockPreTranslated == true
                  && translationState == 1000;

            bool isLockedReviewer1Confirmed =
                lockUnlockReviewer1Confirmed == true
                && translationState == 3200;

            return isLockedConfirmed || isLockedProofread || isLockedPreTranslated || isLockedReviewer1Confirmed;
        }

        /// <summary>
        /// Increases the processed segment count for the given document
        /// </summary>
        /// <param name="docName">A string, which contains the document name</param>
        protected void IncreaseTheProcessedSegmentCountForDocument(string docName)
        {
            // The first call for a document adds it with zero, so the count is 1 after the first
            // increment.
            if (lockedUnlockedSegmentsCount.ContainsKey(docName) == false)
            {
                lockedUnlockedSegmentsCount.Add(docName, 0);
            }

            lockedUnlockedSegmentsCount[docName]++;
        }

        /// <summary>
        /// <see cref="IScopeManager.DocumentProcessStarted"/>
        /// </summary>
        protected virtual void DocumentProcessStarted(string docName, int segmCount, RentaZo.Project.Scope scope,
            bool lockSegments)
        {
            if (lockSegments == true)
            {
                JobInfo.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.LockingSegments"), docName));
            }
            else
            {
                JobInfo.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.UnlockingSegments"),
                    docName));
            }

            JobInfo.LogInfo(CommonProgressTexts.Begin);

            // The per-document bar is rescaled for each document, while global progress keeps
            // accumulating across documents.
            JobInfo.MaxProgress = segmCount;
            JobInfo.CurrentProgress = 0;
        }

        /// <summary>
        /// <see cref="IScopeManager.DocumentProcessEnded"/>
        /// </summary>
        protected virtual void DocumentProcessEnded(string docName, RentaZo.Project.Scope scope, bool lockSegments)
        {
            int modifiedSegmentCount = 0;
            // A document with no modified segments has no entry and is logged with a count of
            // zero.
            if (lockedUnlockedSegmentsCount.ContainsKey(docName))
            {
                modifiedSegmentCount = lockedUnlockedSegmentsCount[docName];
            }

            if (lockSegments == true)
            {
                JobInfo.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.LockedSegmentsCount"),
                    modifiedSegmentCount, docName));
            }
            else
            {
                JobInfo.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.LockUnlockController.UnlockedSegmentsCount"),
                    modifiedSegmentCount, docName));
            }

            JobInfo.LogInfo(CommonProgressTexts.Finished);
        }
    }
}
