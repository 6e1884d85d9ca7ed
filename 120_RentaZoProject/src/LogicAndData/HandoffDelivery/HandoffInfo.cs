/*
 * Keeps a project's handoff state: a stack of history entries, a per-document current state
 * derived from them, a handoff version counter, the last handoff check report with an out-of-date
 * flag, and one write-once configuration per role. AddNewHandoff pushes an entry and merges it
 * into the current state. CancelLastHandoff and the single-role branch of ClearHandoffHistory
 * instead rebuild the state by replaying the remaining entries, oldest first, through the same
 * merge. Only the newest entry can be cancelled, because each push marks the previous top as not
 * cancellable. Each confirmed change ends by asking HandoffChecksController to refresh document
 * handoff status for the affected role or roles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Project.Logic;
using System.Collections;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// Stores all information about the handoffs in a Project: The 
    /// current state of the documents after all the executed handoffs, and
    /// the complete history fo the project (possibility to cancel the last 
    /// handoff). 
    /// Optionally stores the last handoff check result.
    /// </summary>
    [Serializable]
    public class HandoffInfo
    {
        public const String FileNameInProjectDir = "HandoffData.bin";

        /// <summary>
        /// The newest handoff is on top and is the only candidate for cancelling; Stack.ToArray
        /// yields entries newest first, so replays walk that array backwards.
        /// </summary>
        private Stack<HandoffHistoryEntry> _history = new Stack<HandoffHistoryEntry>();
        public IEnumerable<HandoffHistoryEntry> History
        {
            get { return this._history; }
        }

        /// <summary>
        /// Built by mergeNewHandoffWithCurrentState and expected to hold at most one entry per
        /// document guid, since GetDocumentInfo throws on a second match.
        /// </summary>
        public List<HandoffDocumentInfo> CurrentState = new List<HandoffDocumentInfo>(); 
        
        private int currentHandoffVersion;
        /// <summary>
        /// Incremented by each AddNewHandoff and decremented by a confirmed cancel; clearing the
        /// history leaves it as it is.
        /// </summary>
        public int CurrentHandoffVersion 
        {
            get { return this.currentHandoffVersion; }
            private set { this.currentHandoffVersion = value; }
        }

        private HandoffChecksReport lastHandoffCheck;
        public HandoffChecksReport LastHandoffCheck 
        {
            get { return this.lastHandoffCheck;  }
            private set { this.lastHandoffCheck = value; }
        }

        private bool lastHandoffCheckOutOfDate;
        /// <summary>
        /// Set by OnProjectChanged and cleared by StoreNewHandoffCheckReport; while it is true the
        /// stale report is still returned by LastHandoffCheck.
        /// </summary>
        public bool LastHandoffCheckOutOfDate
        {
            get { return this.lastHandoffCheckOutOfDate; }
            private set { this.lastHandoffCheckOutOfDate = value; }
        }

        public bool IsAnyHandoffCheckPerformed
        {
            get { return this.LastHandoffCheck != null; }
        }

        /// <summary>
        /// True if the last performed handoff check contained at least one 
        /// error issue for the given role.
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public bool LastCheckHasConficts(ushort role)
        {
            // Returns false when no check has been stored, so a missing report never counts as
            // conflicting.
            return this.LastHandoffCheck != null && this.LastHandoffCheck.HasConflicts(role);
        }

        /// <summary>
        /// Call when the project is changed in any way.
        /// </summary>
        public void OnProjectChanged()
        {
            this.LastHandoffCheckOutOfDate = true;
        }

        public void StoreNewHandoffCheckReport(HandoffChecksReport report)
        {
            if (report == null)
            {
                throw new ArgumentNullException();
            }

            // Storing a report marks it current; a later OnProjectChanged sets the flag again
            // without discarding the report.
            this.LastHandoffCheckOutOfDate = false;
            this.LastHandoffCheck = report;
        }


        //The settings saved at the last package generation.
        private HandoffConfiguration handoffConfigTranslator;
        private HandoffConfiguration handoffConfigReviewer1;
        private HandoffConfiguration handoffConfigReviewer2;

        public HandoffConfiguration HandoffConfigTranslator
        {
            get
            {
                return this.handoffConfigTranslator;
            }
            set
            {
                // Write-once: any assignment while a configuration is present throws, even with
                // the same object, while assigning when the field is null always succeeds.
                // CancelLastHandoff and ClearHandoffHistory write the fields directly to reset
                // them.
                if (this.handoffConfigTranslator != null)
                {
                    throw new InvalidOperationException("The handoff configuration cannot be changed, it is cinfigured for the role when the first handoff is created, and only clearing the handoff history can reset it.");
                }
                this.handoffConfigTranslator = value;
            }
        }

        public HandoffConfiguration HandoffConfigReviewer1
        {
            get
            {
                return this.handoffConfigReviewer1;
            }
            set
            {
                if (this.handoffConfigReviewer1 != null)
                {
                    throw new InvalidOperationException("The handoff configuration cannot be changed, it is cinfigured for the role when the first handoff is created, and only clearing the handoff history can reset it.");
                }
                this.handoffConfigReviewer1 = value;
            }
        }

        public HandoffConfiguration HandoffConfigReviewer2
        {
            get
            {
                return this.handoffConfigReviewer2;
            }
            set
            {
                if (this.handoffConfigReviewer2 != null)
                {
                    throw new InvalidOperationException("The handoff configuration cannot be changed, it is cinfigured for the role when the first handoff is created, and only clearing the handoff history can reset it.");
                }
                this.handoffConfigReviewer2 = value;
            }
        }

        /// <summary>
        /// Get the language-independent parts of the handoff configuration for the given role.
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public HandoffConfiguration GetGeneralHandoffConfigForRole(ushort role)
        {
            // Maps the three role constants to their configurations; any other role value throws
            // ArgumentException, and a role with no configuration yet returns null.
            switch (role)
            {
                case ProjectTranslationDocumentInfo.ROLE_TRANSLATOR: return this.HandoffConfigTranslator;
                case ProjectTranslationDocumentInfo.ROLE_REVIEWER1: return this.HandoffConfigReviewer1;
                case ProjectTranslationDocumentInfo.ROLE_REVIEWER2: return this.HandoffConfigReviewer2;
                default:
                    throw new ArgumentException();
            }
        }

        public void SetGeneralHandoffConfigForRole(ushort role, HandoffConfiguration config)
        {
            switch (role)
            {
                // Goes through the write-once setters, so setting a role that already has a
                // configuration throws InvalidOperationException.
                case ProjectTranslationDocumentInfo.ROLE_TRANSLATOR: this.HandoffConfigTranslator = config; break;
                case ProjectTranslationDocumentInfo.ROLE_REVIEWER1: this.HandoffConfigReviewer1 = config; break;
                case ProjectTranslationDocumentInfo.ROLE_REVIEWER2: this.HandoffConfigReviewer2 = config; break;
                default:
                    throw new ArgumentException();
            }
        }




        /// <summary>
        /// Register a new handoff, update history, state and new history entry. Call when a package was created.
        /// </summary>
        public void AddNewHandoff(ProjectDocument projectDoc, HandoffHistoryEntry handoffEntry)
        {
            // Freezing the previous top means only the newest handoff can be cancelled; the check
            // runs before the push so the new entry keeps its own CanBeCancelled value.
            if (IsAnyHandoffCreated)
            {
                this._history.Peek().CanBeCancelled = false;
            }
            this._history.Push(handoffEntry);
            this.CurrentHandoffVersion++;
            this.mergeNewHandoffWithCurrentState(handoffEntry);

            // Only the new entry's role gets its document handoff status refreshed.
            HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, handoffEntry.Role);
        }

        /// <summary>
        /// Merge the info in the new handoff info into the current handoff state.
        /// </summary>
        private void mergeNewHandoffWithCurrentState(HandoffHistoryEntry handoffEntry)
        {
            // Remove docs first that are not part of this handoff any more for this role.
            List<HandoffDocumentInfo> emptyDocInfos = new List<HandoffDocumentInfo>();
            // Each document in the entry either joins or updates the current state for the entry's
            // role (non-empty assigned user name) or loses that role's info (empty name); a
            // document with an empty name and no current entry is skipped.
            foreach (HandoffHistoryDocumentInfo eachDocInfoInHandoff in handoffEntry.Documents)
            {
                HandoffDocumentInfo docInfoInCurrentState = this.GetDocumentInfoByDocGuid(eachDocInfoInHandoff.DocumentGuid);

                if (!string.IsNullOrEmpty(eachDocInfoInHandoff.CurrentAssignmentUserName))
                {
                    // This doc is part of the current handoff, for this role, and will be assigned to someone.
                    if (docInfoInCurrentState == null)
                    {
                        // A new state entry is built from the history document info and then
                        // updated just like an existing one.
                        docInfoInCurrentState = new HandoffDocumentInfo(eachDocInfoInHandoff);
                        this.CurrentState.Add(docInfoInCurrentState);
                    }

                    docInfoInCurrentState.UpdateWithNewInfoForRole(handoffEntry, eachDocInfoInHandoff);
                }
                else if (docInfoInCurrentState != null)
                {
                    // This doc is not part of this handoff any more for this role
                    docInfoInCurrentState.RemoveInfoForRole(handoffEntry.Role);
                    // A document with no translator, reviewer 1 or reviewer 2 info left is only
                    // collected here and removed after the loop.
                    if (docInfoInCurrentState.Translator == null && docInfoInCurrentState.Reviewer1 == null && docInfoInCurrentState.Reviewer2 == null)
                    {
                        //The doc not handedoff for any role
                        emptyDocInfos.Add(docInfoInCurrentState);
                    }
                }
            }

            // This should not be in the loop above because modifying a list while iterating is not supported 
            foreach (var emptyDocInfo in emptyDocInfos)
            {
                this.CurrentState.Remove(emptyDocInfo);
            }

        }

        /// <summary>
        /// Looks up the doc info by document guid only. Returns null if not found. Exception if more than one found.
        /// </summary>
        public HandoffDocumentInfo GetDocumentInfoByDocGuid(Guid docGuid)
        {
            // Delegates to GetDocumentInfo, so duplicate guids in CurrentState raise
            // ArgumentException instead of returning one of them.
            return this.GetDocumentInfo(delegate(HandoffDocumentInfo i)
            {
                return i.DocumentGuid == docGuid;
            });
        }

        /// <summary>
        /// Looks up the doc info by a predicate. Returns null if none found. Exception if more than one found.
        /// </summary>
        public HandoffDocumentInfo GetDocumentInfo(Predicate<HandoffDocumentInfo> pred)
        {
            if (pred == null)
            {
                throw new ArgumentNullException();
            }

            HandoffDocumentInfo result = null;
            // Scans the whole list even after a match so that a second match is detected; the cost
            // is linear in the size of CurrentState.
            foreach (HandoffDocumentInfo docInfo in this.CurrentState)
            {
                if (pred(docInfo))
                {
                    if (result == null)
                    {
                        result = docInfo;
                    }
                    else
                    {
                        throw new ArgumentException("More than one HandoffDocumentInfo satifies the predicate.");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True if the history isn't empty and cancel was not pressed yet.
        /// </summary>
        public bool IsAnyHandoffCreated
        {
            get
            {
                // A null stack counts as no handoff at all.
                return this._history != null && _history.Count > 0;
            }
        }


        public void CancelLastHandoff(ProjectDocument projectDoc)
        {
            if (projectDoc == null)
            {
                throw new ArgumentNullException();
            }

            string capt = RentaZoResourceManager.Instance.GetString("Project.POV.HandoffCtrl.CancelHandoff.Caption");
            string message = RentaZoResourceManager.Instance.GetString("Project.POV.HandoffCtrl.CancelHandoff.Message");
            // Nothing changes unless the user answers Yes; the validity checks below run only
            // after confirmation, so an invalid cancel still shows the dialog first.
            if (MessageBoxEx.ShowFromUIThread(message, capt, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {

                if (!this.IsAnyHandoffCreated)
                {
                    throw new InvalidOperationException("No handoff has been created yet, cannot cancel the last handoff.");
                }
                if (!this._history.Peek().CanBeCancelled)
                {
                    throw new InvalidOperationException("Only the very last handoff can be cancelled. A new handoff has been created since this handoff.");
                }

                HandoffHistoryEntry toBeCancelledHandoff = _history.Pop();
                //Remove the package
                foreach (string eachPackage in toBeCancelledHandoff.PackageFileNames)
                {
                    // Any deletion failure is ignored, so a missing or locked package file does
                    // not stop the cancel.
                    try
                    {
                        File.Delete(eachPackage);
                    }
                    catch
                    {
                        // ignore
                    }
                }

                // to roll back in case of an error
                int backupCurrentHandoffVersion = this.CurrentHandoffVersion;
                // A shallow copy suffices because the replay starts from an empty list and creates
                // fresh document infos, leaving the backed-up objects untouched.
                List<HandoffDocumentInfo> backupCurrentState = new List<HandoffDocumentInfo>(this.CurrentState);
                try
                {
                    this.CurrentState.Clear();

                    //And recompute the state
                    this.CurrentHandoffVersion--;
                    // ToArray lists the stack newest first, so iterating from the end replays
                    // oldest first. Example: pushes A, B, C give [C, B, A], and the loop merges A,
                    // then B, then C, the same order AddNewHandoff used.
                    HandoffHistoryEntry[] remainingHistoryEntries = _history.ToArray();
                    // The per-role counts decide below which role configurations survive.
                    int nReviewer1Handoffs = 0, nReviewer2Handoffs = 0, nTranslatorHandoffs = 0;
                    for (int i = remainingHistoryEntries.Length - 1; i >= 0; i--)
                    {
                        this.mergeNewHandoffWithCurrentState(remainingHistoryEntries[i]);
                        //count the remaining type of handoffs
                        if (remainingHistoryEntries[i].Role == ProjectTranslationDocumentInfo.ROLE_TRANSLATOR)
                        {
                            nTranslatorHandoffs++;
                        }
                        else if (remainingHistoryEntries[i].Role == ProjectTranslationDocumentInfo.ROLE_REVIEWER1)
                        {
                            nReviewer1Handoffs++;
                        }
                        else if (remainingHistoryEntries[i].Role == ProjectTranslationDocumentInfo.ROLE_REVIEWER2)
                        {
                            nReviewer2Handoffs++;
                        }
                        else
                        {
                            // An entry with any other role aborts the replay and sends control to
                            // the rollback below.
                            throw new ApplicationException("unexpected role");
                        }
                    }

                    // A role with no remaining handoff loses its configuration, written directly
                    // because the setter would throw; for example, cancelling the only reviewer 1
                    // handoff lets the next reviewer 1 handoff set a new configuration.
                    if (nTranslatorHandoffs == 0)
                    {
                        this.handoffConfigTranslator = null;
                    }
                    if (nReviewer1Handoffs == 0)
                    {
                        this.handoffConfigReviewer1 = null;
                    }
                    if (nReviewer2Handoffs == 0)
                    {
                        this.handoffConfigReviewer2 = null;
                    }

                }
                catch
                {
                    // roll back
                    this.CurrentState.Clear();
                    // Restores the pre-cancel document infos and version counter, then rethrows
                    // the original exception.
                    this.CurrentState.AddRange(backupCurrentState);
                    this.CurrentHandoffVersion = backupCurrentHandoffVersion;
                    throw;
                }

                // Status is refreshed only for the cancelled entry's role.
                HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, toBeCancelledHandoff.Role);
                
            }
        }
        

        public void ClearHandoffHistory(ProjectDocument projectDoc)
        {
            if (projectDoc == null)
            {
                throw new ArgumentNullException();
            }

            // The form is disposed by the using block; its SelectedRole chooses one role or all of
            // them.
            using (HandoffClearHistoryForm chf = new HandoffClearHistoryForm())
            {

                // Any result other than OK returns without changes and skips the change
                // notification at the end.
                if (chf.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                ushort selRole = chf.SelectedRole;
                // 255 selects every role, as the inline comment says; any other value is handled
                // as a single role.
                if (selRole == 255/*all*/)
                {
                    #region Clear for all roles: all history, the state and the settings
                    foreach (HandoffHistoryEntry hist in this.History)
                    {
                        foreach (String eachPackageFileName in hist.PackageFileNames)
                        {
                            // Only existing files are deleted; IOException and
                            // UnauthorizedAccessException are swallowed, while any other exception
                            // from DeleteFileRetry leaves the method before the history is
                            // cleared.
                            if (File.Exists(eachPackageFileName))
                            {
                                try
                                {
                                    IOHelper.DeleteFileRetry(eachPackageFileName);
                                }
                                catch (IOException)
                                {
                                    //ignore: file deletion is a side effect only
                                }
                                catch (UnauthorizedAccessException)
                                {
                                    //ignore: file deletion is a side effect only
                                }
                            }
                        }
                    }
                    _history.Clear();
                    this.CurrentState.Clear();
                    //Clear all roles.
                    this.handoffConfigTranslator = null;
                    this.handoffConfigReviewer1 = null;
                    this.handoffConfigReviewer2 = null;

                    // All three roles are refreshed because every role lost its state.
                    HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, ProjectTranslationDocumentInfo.ROLE_TRANSLATOR);
                    HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, ProjectTranslationDocumentInfo.ROLE_REVIEWER1);
                    HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, ProjectTranslationDocumentInfo.ROLE_REVIEWER2);
                    #endregion
                }
                else
                {
                    #region Only clear for the given role: all for the role from history, others kept

                    // The stack is copied newest first and emptied, then rebuilt by walking the
                    // copy backwards, so surviving entries are pushed and merged oldest first in
                    // their original order. Example: [C reviewer1, B translator, A reviewer1] with
                    // the translator selected rebuilds the stack as A, C and deletes B's packages.
                    HandoffHistoryEntry[] handoffArray = this._history.ToArray();
                    this._history.Clear();
                    this.CurrentState.Clear();
                    for (int i = handoffArray.Length - 1; i >= 0; i-- )
                    {
                        if (handoffArray[i].Role == selRole)
                        {
                            //Filter out entries of removed role and remove the package files.
                            foreach (String eachPackageFileName in handoffArray[i].PackageFileNames)
                            {
                                if (File.Exists(eachPackageFileName))
                                {
                                    try
                                    {
                                        IOHelper.DeleteFileRetry(eachPackageFileName);
                                    }
                                    catch (IOException)
                                    {
                                        //ignore: file deletion is a side effect only
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                        //ignore: file deletion is a side effect only
                                    }
                                }
                            }
                        }
                        else
                        {
                        this._history.Push(handoffArray[i]);
                        this.mergeNewHandoffWithCurrentState(handoffArray[i]);
                        }
                    }
                    //Clear the settings for the removed role
                    if (selRole == ProjectTranslationDocumentInfo.ROLE_TRANSLATOR)
                    {
                        handoffConfigTranslator = null;
                    }
                    else if (selRole == ProjectTranslationDocumentInfo.ROLE_REVIEWER1)
                    {
                        handoffConfigReviewer1 = null;
                    }
                    else if (selRole == ProjectTranslationDocumentInfo.ROLE_REVIEWER2)
                    {
                        handoffConfigReviewer2 = null;
                    }
                    

                    // Only the cleared role is refreshed; documents of the other roles were
                    // rebuilt from their own entries above.
                    HandoffChecksController.ExecuteDocumentHandoffStatusUpdate(projectDoc, selRole);

                    #endregion
                }
            }
            
            // Both branches end here, marking the last handoff check out of date and passing this
            // object to the project document's change event.
            this.OnProjectChanged();
            projectDoc.FireDocumentInfosChangedEvent(this);
        }
    }
}
