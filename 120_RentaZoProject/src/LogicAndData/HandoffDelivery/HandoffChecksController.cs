/*
 * Checks how a project's documents are split among the three handoff roles (translator, reviewer
 * 1, reviewer 2). For each role it records, for every segment of every translation document, which
 * sources cover it: a whole-document assignment or an assigned view. Uncovered runs of segments
 * become completeness errors, and runs covered more than once become conflicts. Execute sizes the
 * progress bar, runs doExecute in the background and then stores the filled report in the
 * project's handoff info. For a role without conflicts, the per-document handoff statuses and the
 * assignment-change list are also refreshed; ExecuteDocumentHandoffStatusUpdate runs only that
 * refresh, for one role, with no form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.ApplicationFramework;
using RentaZo.Project.Logic;
using RentaZo.Controls.Job;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls.Async;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// Controller reposible for the "Handoff Checks" action.
    /// </summary>
    public class HandoffChecksController : AsyncProcessingBase
    {
        /// <summary>
        /// Progress steps for one role phase, set by Execute; doExecute moves the bar to whole
        /// multiples of it after each role.
        /// </summary>
        private int progressForRole = 0;
        private readonly ProjectDocument projectDoc;
        private readonly HandoffChecksReport report;
        /// <summary>
        /// Translation documents followed by views, in that order; the status update walks this
        /// list, so assignment changes come out in the same order.
        /// </summary>
        private List<ProjectTranslationDocumentInfo> docsviews;

        /// <summary>
        /// The null form passed by ExecuteDocumentHandoffStatusUpdate also comes through here and
        /// is wrapped by ParentForm.CreateParentForm.
        /// </summary>
        public HandoffChecksController(Form ownerForm, ProjectDocument projectDoc)
            : this(ParentForm.CreateParentForm(ownerForm), projectDoc)
        {
        }

        public HandoffChecksController(IParentForm ownerForm, ProjectDocument projectDoc)
            : base(ownerForm)
        {
            this.projectDoc = projectDoc;
            this.report = new HandoffChecksReport();

            // create one enumerable out of docs and views

            this.docsviews = new List<ProjectTranslationDocumentInfo>();

            // Views are added after all translation documents so both kinds can be walked by the
            // status update as one sequence.
            foreach (ProjectTranslationDocumentInfo doc in projectDoc.TranslationInfos)
                docsviews.Add(doc);
            
            foreach (ProjectTranslationDocumentInfo view in projectDoc.ViewInfos)
                docsviews.Add(view);

        }

        /// <summary>
        /// The step count per role matches the stepProgress calls: createReportForRole makes 2 per
        /// translation doc and the status update 2 per doc or view, plus 1 per CurrentState entry;
        /// the view loop in doExecute adds 1 per view. Example: 10 docs, 2 views and 5 handoff
        /// entries give 40 + 6 + 5 = 51 per role, and 153 overall.
        /// </summary>
        public void Execute()
        {
            // for each role we have to do all these

            progressForRole = 4 * projectDoc.TranslationInfos.Count +
                              3 * projectDoc.ViewInfos.Count +
                              projectDoc.HandoffInfo.CurrentState.Count;

            // One phase per role: translator, reviewer 1, reviewer 2.
            int maxProgress = 3 * progressForRole;
            
            setMaxProgress(maxProgress);
            setMaxProgressForAll(maxProgress);
            
            // doExecute fills the report's Translator, Reviewer1 and Reviewer2 fields.
            execInBackgroundWithProgress(doExecute, RentaZoResourceManager.Instance.GetString("Project.Handoff.HandoffChecks.Caption"));

            // The report is stored with a role field left null for any role that had no work.
            projectDoc.HandoffInfo.StoreNewHandoffCheckReport(report);    
        }

        /// <summary>
        /// Reuses the role state of the last stored check, so its AssignmentChanges list is cleared
        /// and rebuilt in place. Only the three single roles are accepted; any other code throws.
        /// </summary>
        public static void ExecuteDocumentHandoffStatusUpdate(ProjectDocument projectDoc, ushort role)
        {
            // Silent
            HandoffChecksController controller = new HandoffChecksController((Form)null, projectDoc);

            // Receives the state of the requested role from LastHandoffCheck.
            HandoffChecksStateForRole roleReport = null;

            switch (role)
            {
                case HandoffRoles.Translator:
                    roleReport = projectDoc.HandoffInfo.LastHandoffCheck.Translator;
                    break;
                case HandoffRoles.Reviewer1:
                    roleReport = projectDoc.HandoffInfo.LastHandoffCheck.Reviewer1;
                    break;
                case HandoffRoles.Reviewer2:
                    roleReport = projectDoc.HandoffInfo.LastHandoffCheck.Reviewer2;
                    break;
                default:
                    throw new ApplicationException("unexpected case");
            }

            // A role that had no work at the last check has a null state there; a fresh state lets
            // the status update still run, and this method does not keep it anywhere.
            if (roleReport == null)
            {
                roleReport = new HandoffChecksStateForRole();
            }
            
            // This runs the same per-document status update that createReportForRole runs for a
            // role without conflicts.
            controller.updateProjectDocumentInfoHandoffStatusForRole(role, roleReport);
        }

        #region actual check implementation

        /// <summary>
        /// A role counts as having work if it appears in the handoff history or if any document or
        /// view is assigned for it. Only roles with work get a report section.
        /// </summary>
        private void doExecute()
        {
            bool trWorkExists = false;
            bool reviewer1WorkExists = false;
            bool reviewer2WorkExists = false;

            // Any history entry for a role marks that role's work as existing, even when nothing
            // is assigned now.
            foreach (HandoffHistoryEntry entry in projectDoc.HandoffInfo.History)
            {
                if (entry.Role == HandoffRoles.Translator)
                    trWorkExists = true;
                else if (entry.Role == HandoffRoles.Reviewer1)
                    reviewer1WorkExists = true;
                else if (entry.Role == HandoffRoles.Reviewer2)
                    reviewer2WorkExists = true;

            }
            // A work exists if it is in the handoff history.
            // Then we check everything and if any of these files is assigned, it means 
            // that this work exists.

            Dictionary<Guid, DocumentCoverage> trDocCoverage =
                new Dictionary<Guid, DocumentCoverage>();
            // One coverage map per role, keyed by document guid; Dictionary.Add throws if two
            // translation infos share a guid.
            Dictionary<Guid, DocumentCoverage> r1DocCoverage =
                new Dictionary<Guid, DocumentCoverage>();
            Dictionary<Guid, DocumentCoverage> r2DocCoverage =
                new Dictionary<Guid, DocumentCoverage>();

            // Every translation document gets a coverage entry for all three roles, so later
            // lookups by guid in createReportForRole always find one.
            foreach (ProjectTranslationDocumentInfo doc in projectDoc.TranslationInfos)
            {
                trDocCoverage.Add(doc.DocumentGuid, new DocumentCoverage(doc));
                r1DocCoverage.Add(doc.DocumentGuid, new DocumentCoverage(doc));
                r2DocCoverage.Add(doc.DocumentGuid, new DocumentCoverage(doc));
            }

            // simple documents
            foreach (ProjectTranslationDocumentInfo doc in projectDoc.TranslationInfos)
            {
                // A whole-document assignment covers every segment, tagged with the document's own
                // guid.
                if (doc.IsTranslatorAssigned)
                {
                    trDocCoverage[doc.DocumentGuid].AddWholeCoverage(doc.DocumentGuid);
                    // this means tr part exists in the project.
                    trWorkExists = true;
                }
                    
                // Same rule for reviewer 1.
                if (doc.IsReviewer1Assigned)
                {
                    r1DocCoverage[doc.DocumentGuid].AddWholeCoverage(doc.DocumentGuid);
                    reviewer1WorkExists = true;
                }

                // Same rule for reviewer 2.
                if (doc.IsReviewer2Assigned)
                {
                    r2DocCoverage[doc.DocumentGuid].AddWholeCoverage(doc.DocumentGuid);
                    reviewer2WorkExists = true;
                }
            }

            // view documents

            foreach (ProjectTranslationDocumentInfo viewInfo in projectDoc.ViewInfos)
            {
                // An assigned view also marks the role's work as existing.
                if (viewInfo.IsTranslatorAssigned)
                    trWorkExists = true;
                if (viewInfo.IsReviewer1Assigned)
                    reviewer1WorkExists = true;
                if (viewInfo.IsReviewer2Assigned)
                    reviewer2WorkExists = true;
                
                // The flags accumulate over history, documents and earlier views, so a view with
                // no assignment of its own is still opened once any role has work; its rows then
                // mark nothing, because each mark below checks this view's own assignment.
                if (reviewer1WorkExists || reviewer2WorkExists || trWorkExists)
                {
                    // if there is any work, then we open the view, otherwise we skip it.
                    using (TranslationDocumentScope viewAsTranslationDoc = 
                        new TranslationDocumentScope(viewInfo, projectDoc, false))
                    {
                        // Each view row names the member document by index into MemberDocuments
                        // and the segment by RowIndex, which must be below that document's
                        // AllSegmentCount.
                        foreach (RowOrigin rowOrigin in viewAsTranslationDoc.Document.ViewInfo.RowSourceInfos)
                        {
                            // Gets the guid of the member document that this row comes from.
                            Guid memberDocGuid = viewAsTranslationDoc.Document.ViewInfo.MemberDocuments[rowOrigin.DocumentIndex];
                            // The member guid must be a translation document of the project,
                            // otherwise the coverage lookups below fail.
                            ProjectTranslationDocumentInfo docInfoOfMember = projectDoc.TranslationInfos[memberDocGuid];

                            // Segments are tagged with the view's guid, so a segment covered both
                            // by its document's assignment and by a view, or by two views, ends up
                            // with two entries and is reported as a conflict.
                            if (viewInfo.IsTranslatorAssigned)
                                trDocCoverage[docInfoOfMember.DocumentGuid].SegmentCovered(rowOrigin.RowIndex, viewInfo.DocumentGuid);

                            if (viewInfo.IsReviewer1Assigned)
                                r1DocCoverage[docInfoOfMember.DocumentGuid].SegmentCovered(rowOrigin.RowIndex, viewInfo.DocumentGuid); 

                            if (viewInfo.IsReviewer2Assigned)
                                r2DocCoverage[docInfoOfMember.DocumentGuid].SegmentCovered(rowOrigin.RowIndex, viewInfo.DocumentGuid);
                        }
                    }
                }
                // One progress step per view, whether or not it was opened.
                this.stepProgress(false);
            }

            // now the analysis is done / create the report

            // Translator

            if (trWorkExists)
            {
                // A role with work gets a fresh, empty state; a role without work keeps null,
                // which HasConflicts treats as having no conflicts.
                report.Translator = new HandoffChecksStateForRole();
                // After each role the bar is set to 1, 2 and 3 times progressForRole. This brings
                // it back to the phase boundary even when a role was skipped or its status update
                // did not run.
                createReportForRole(HandoffRoles.Translator, trDocCoverage, report.Translator);
            }
            else
                report.Translator = null;

            // progress
            this.setBothProgresses(progressForRole, progressForRole, false);

            // Reviewer1

            if (reviewer1WorkExists)
            {
                // Reviewer 1 follows the same pattern, using its own coverage map.
                report.Reviewer1 = new HandoffChecksStateForRole();
                // The reviewer 1 state is filled from r1DocCoverage.
                createReportForRole(HandoffRoles.Reviewer1, r1DocCoverage, report.Reviewer1);
            }
            else
                report.Reviewer1 = null;

            // progress
            this.setBothProgresses(progressForRole * 2, progressForRole * 2, false);

            // Reviewer2
            if (reviewer2WorkExists)
            {
                // Reviewer 2 follows the same pattern.
                report.Reviewer2 = new HandoffChecksStateForRole();
                // The reviewer 2 state is filled from r2DocCoverage.
                createReportForRole(HandoffRoles.Reviewer2, r2DocCoverage, report.Reviewer2);
            }
            else
                report.Reviewer2 = null;

            // progress
            this.setBothProgresses(progressForRole * 3, progressForRole * 3, false);
        }

        /// <summary>
        /// Two passes over every document and view: the first sets its handoff status for the role,
        /// the second records assignment changes. Both compare the project's assigned user with the
        /// CurrentAssignmentUserName of the handoff record. A final loop reports handoff records
        /// whose document or view is gone from the project.
        /// </summary>
        private void updateProjectDocumentInfoHandoffStatusForRole(ushort role, HandoffChecksStateForRole roleReport)
        {
            // clear the assignment report
            roleReport.AssignmentChanges.Clear();  

            foreach (ProjectTranslationDocumentInfo doc in docsviews)
            {
                // there is a handoff file for this document-role combination
                // if, and only if, the info for the doc or view is in the handoff info class
                string projectDocAssignedUser = doc.GetAssignedUserForRole(role);
                // Stays null when there is no handoff record for this document and role.
                string lastHandoffUserForDoc = null;
                // Null when this document or view has never been handed off.
                HandoffDocumentInfo hInfo = projectDoc.HandoffInfo.GetDocumentInfoByDocGuid(doc.DocumentGuid);
                HandoffDocumentInfoForRole handoffDocInfoForRole = null;


                // Records are checked at two levels: the document, then its entry for the role.
                if (hInfo != null)
                {
                    // Null when this role was never handed off for this document.
                    handoffDocInfoForRole = hInfo.GetInfoForRole(role);
                    if (handoffDocInfoForRole != null)
                        lastHandoffUserForDoc = handoffDocInfoForRole.CurrentAssignmentUserName;
                }
                

                // Strings are compared by value, and null differs from "": an empty assigned user
                // against a missing handoff record still counts as changed.
                if (projectDocAssignedUser != lastHandoffUserForDoc)
                {
                    // if project doc is assigned to someone else then old assigness than the doc is changed
                    doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.Changed);
                }
                else
                {
                    // project doc is still assigned to the assigned person in handoff
                    if (doc.GetHandoffStatusForRole(role) == HandoffDocumentStatus.Changed)
                    {
                        // if the handoff for this role was marked changed, but is assigned to exactly the same person
                        // then it is either new, or in progress
                        if (String.IsNullOrEmpty(projectDocAssignedUser))
                        {
                            // if no handoff for this user, than it is "no handoff"
                            doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.NoHandoff);
                        }
                        else if (hInfo == null || handoffDocInfoForRole == null)
                        {
                            // it does not exist in the handoff info => it stays changed
                            doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.Changed);
                        }
                        else if (handoffDocInfoForRole.DeliveryStatus == HandoffDeliveryStatus.NoDelivery)
                        {
                           // Only a status that is currently Changed is recomputed here. With the
                           // same user in both places, it follows the delivery state, and no
                           // delivery yet gives InProgress; any other delivery state leaves it
                           // Changed.
                           doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.InProgress);
                        }
                        else if (handoffDocInfoForRole.DeliveryStatus == HandoffDeliveryStatus.Delivered)
                        {
                            // A Delivered handoff maps straight to the Delivered status.
                            doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.Delivered);
                        }
                        else if (handoffDocInfoForRole.DeliveryStatus == HandoffDeliveryStatus.PartiallyDelivered)
                        {
                            // A PartiallyDelivered handoff maps to PartiallyDelivered.
                            doc.SetHandoffStatusForRole(role, HandoffDocumentStatus.PartiallyDelivered);
                        }

                    }
                }
                // First of the two steps per document or view counted in Execute.
                stepProgress(false);

                // With no handoff record for the role, only a project assignment is worth
                // reporting, with a null previous user.
                if (hInfo == null || hInfo.GetInfoForRole(role) == null)
                {
                    // No handoff and no assigned user means nothing changed.
                    if (!String.IsNullOrEmpty(projectDocAssignedUser))
                    {
                        // if the handoff does not exists, but the project doc is assigned - this is a reassignment
                        roleReport.AssignmentChanges.Add(
                            new HandoffCheckAssingmentChange(doc.Name, doc.IsView, doc.TargetLangCode, projectDocAssignedUser, null));
                    }
                }
                else
                {
                    // A differing user is reported with the new project user first and the
                    // handed-off user second; the new one may be empty when the assignment was
                    // removed.
                    if (projectDocAssignedUser != hInfo.GetInfoForRole(role).CurrentAssignmentUserName)
                    {
                        // if the handoff exists and the project doc is assigned to a different user - this is a reassignment
                        roleReport.AssignmentChanges.Add(
                            new HandoffCheckAssingmentChange(doc.Name, doc.IsView, doc.TargetLangCode, projectDocAssignedUser,
                            hInfo.GetInfoForRole(role).CurrentAssignmentUserName));
                    }
                }

                // Second step per document or view.
                stepProgress(false);
            }

            // docs which are no longer in the project => removal!
            foreach (HandoffDocumentInfo docInfoInHandoff in projectDoc.HandoffInfo.CurrentState)
            {
                // Only handoff records that have an entry for this role can have been removed for
                // it.
                if (docInfoInHandoff.GetInfoForRole(role) != null)
                {
                    // A handed-off view that is no longer among the project's views is reported
                    // with no new user.
                    if(docInfoInHandoff.DocumentIsView && 
                        !projectDoc.ViewInfos.Any(view => view.DocumentGuid == docInfoInHandoff.DocumentGuid))
                    {
                        // The new user is null and the previous user comes from the handoff
                        // record.
                        roleReport.AssignmentChanges.Add(
                            new HandoffCheckAssingmentChange(docInfoInHandoff.DocumentName, true,
                            docInfoInHandoff.LanguageShortName, null, docInfoInHandoff.GetInfoForRole(role).CurrentAssignmentUserName));
                    }

                    // For documents, removal is detected by the TranslationInfos indexer yielding
                    // null for the guid.
                    if (!docInfoInHandoff.DocumentIsView && 
                        projectDoc.TranslationInfos[docInfoInHandoff.DocumentGuid] == null)
                    {
                        // Same entry shape as for a removed view, with the view flag false.
                        roleReport.AssignmentChanges.Add(
                            new HandoffCheckAssingmentChange(docInfoInHandoff.DocumentName, false,
                            docInfoInHandoff.LanguageShortName, null, docInfoInHandoff.GetInfoForRole(role).CurrentAssignmentUserName));
                    }
                }
                // One step per CurrentState entry, matching the last term of the formula in
                // Execute.
                stepProgress(false);
            }
        }

        /// <summary>
        /// Create check report for one of the three roles (translator, reviewer1, reviewer2)
        /// </summary>
        /// <param name="role">one of the role defines in HandoffInfo</param>
        private void createReportForRole(ushort role, Dictionary<Guid, DocumentCoverage> coverage, 
            HandoffChecksStateForRole roleReport)
        {
            // First pass: completeness errors. A document with no covered segment gives one error
            // without a range; a partly covered one gives one error per maximal uncovered run. A
            // zero-segment document counts as fully covered and gives none.
            foreach (ProjectTranslationDocumentInfo doc in projectDoc.TranslationInfos)
            {
                // The guard is needed because CreateCompletenessErrorsFromUncoveredRanges throws
                // when nothing is uncovered.
                if (!coverage[doc.DocumentGuid].IsFullyCovered())
                {
                    // completeness
                    if (coverage[doc.DocumentGuid].IsNoSegmentCovered())
                    {
                        // Handle it as a whole document is as one range
                        roleReport.CompletenessErrors.Add(
                            new HandoffCheckCompletenessError(doc.Name, doc.TargetLangCode));
                    }
                    else
                    {
                        // only some segments are covered, or multiple errors
                        roleReport.CompletenessErrors.AddRange(
                            coverage[doc.DocumentGuid].CreateCompletenessErrorsFromUncoveredRanges(doc.Name, doc.TargetLangCode));
                    }
                }
                // Two steps per translation document in this method, one per pass.
                this.stepProgress(false);
            }

            // Second pass: conflicts, where a segment has more than one coverer.
            foreach (ProjectTranslationDocumentInfo doc in projectDoc.TranslationInfos)
            {
                // The guard is needed because CreateConflictsForMulticoveredRanges throws when no
                // segment is multi-covered.
                if (!coverage[doc.DocumentGuid].IsConveredOnlyOnce())
                {
                    // possible conflicts
                    roleReport.Conflicts.AddRange(
                        coverage[doc.DocumentGuid].CreateConflictsForMulticoveredRanges(doc.Name, doc.TargetLangCode, projectDoc));
                }

                // Second step for this document.
                this.stepProgress(false);
            }
            
            // Statuses and assignment changes are computed only when the role's coverage has no
            // conflicts; otherwise the fresh report leaves AssignmentChanges empty.
            if (roleReport.Conflicts.Count == 0)
                updateProjectDocumentInfoHandoffStatusForRole(role, roleReport);
        }

        /// <summary>
        /// Coverage for one document and role: for each segment, the guids of the documents or
        /// views that cover it.
        /// </summary>
        private class DocumentCoverage
        {
            private readonly string DocumentName;
            private readonly string TargetLang;
            /// <summary>
            /// Indexed by segment number; an empty list means uncovered, two or more entries mean a
            /// conflict.
            /// </summary>
            private List<Guid>[] coveredBy;

            public DocumentCoverage(ProjectTranslationDocumentInfo docInfo)
            {
                this.DocumentName = docInfo.Name;
                this.TargetLang = docInfo.TargetLangCode;

                // Zero segments give an empty array, and both IsFullyCovered and
                // IsNoSegmentCovered then return true.
                coveredBy = new List<Guid>[docInfo.AllSegmentCount];
                for (int i = 0; i < coveredBy.Length; i++)
                    coveredBy[i] = new List<Guid>();
            }

            /// <summary>
            /// Appends the guid to every segment, so calling it twice with one guid would
            /// double-count each segment.
            /// </summary>
            public void AddWholeCoverage(Guid docId)
            {
                for (int i = 0; i < coveredBy.Length; i++)
                    coveredBy[i].Add(docId);
            }

            /// <summary>
            /// No range check: an index at or beyond the segment count throws. The same view
            /// covering a row twice adds its guid twice, which counts as multi-coverage.
            /// </summary>
            public void SegmentCovered(int index, Guid docId)
            {
                coveredBy[index].Add(docId);
            }

            /// <summary>
            /// True when no segment is empty.
            /// </summary>
            public bool IsFullyCovered()
            {
                for (int i = 0; i < coveredBy.Length; i++)
                    if (coveredBy[i].Count == 0)
                        return false;
                return true;
            }

            /// <summary>
            /// True when every segment is empty.
            /// </summary>
            public bool IsNoSegmentCovered()
            {
                for (int i = 0; i < coveredBy.Length; i++)
                    if (coveredBy[i].Count > 0)
                        return false;
                return true;
            }

            /// <summary>
            /// Groups consecutive uncovered segments into inclusive ranges. Example: counts
            /// [1,0,0,1,0] give ranges (1,2) and (4,4).
            /// </summary>
            internal IEnumerable<HandoffCheckCompletenessError> CreateCompletenessErrorsFromUncoveredRanges(string docName, string docTargetLang)
            {
                List<HandoffCheckCompletenessError> l = new List<HandoffCheckCompletenessError>();

                // -1 means no uncovered run is open.
                int lastUncoveredStart = -1;
                for (int i = 0; i < coveredBy.Length; i++)
                {
                    if (coveredBy[i].Count == 0)
                    {
                        if (lastUncoveredStart == -1)
                            lastUncoveredStart = i;
                    }
                    else
                    {
                        // i is covered
                        if (lastUncoveredStart != -1)
                        {
                            // end of an uncovered range
                            l.Add(
                                new HandoffCheckCompletenessError(docName, docTargetLang, lastUncoveredStart, i - 1));
                            // Closes the run so the next uncovered segment starts a new one.
                            lastUncoveredStart = -1;
                        }
                    }
                }
                // Closes a run that reaches the last segment.
                if (lastUncoveredStart != -1)
                    // end of the last uncovered range
                    l.Add(
                        new HandoffCheckCompletenessError(docName, docTargetLang, lastUncoveredStart, coveredBy.Length - 1));


                // Callers must first make sure the document is not fully covered.
                if (l.Count == 0)
                    throw new InvalidOperationException("No uncovered ranges in the document.");

                return l;
            }

            /// <summary>
            /// False as soon as any segment has more than one coverer.
            /// </summary>
            internal bool IsConveredOnlyOnce()
            {
                for (int i = 0; i < coveredBy.Length; i++)
                {
                    if (coveredBy[i].Count > 1)
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Merges consecutive multi-covered segments whose coverer sets match (order ignored)
            /// into one range; a change of set or a single-covered segment ends it. Example:
            /// [{A,B},{B,A},{A,C},{A},{A,B}] gives ranges (0,1), (2,2) and (4,4).
            /// </summary>
            internal IEnumerable<HandoffCheckConflict> CreateConflictsForMulticoveredRanges
                (string docName, string docTargetLang, ProjectDocument projectDoc)
            {
                List<HandoffCheckConflict> l = new List<HandoffCheckConflict>();

                int lastConflictStart = -1;
                // Coverer list of the open range, compared with each following segment.
                List<Guid> lastRangeCoveredBy = null;


                for (int i = 0; i < coveredBy.Length; i++)
                {
                    if (coveredBy[i].Count > 1)
                    {
                        // there is a conflict / conflict range
                        if (lastConflictStart == -1)
                        {
                            // this is the first conflict
                            lastRangeCoveredBy = coveredBy[i];
                            // A new range starts at this segment.
                            lastConflictStart = i;
                        }
                        else
                        {
                            // A different coverer set ends the range just before this segment.
                            if (!sameDocs(lastRangeCoveredBy, coveredBy[i]))
                            {
                                // one conflict range ended, a new started
                                // report the old range
                                l.AddRange(createConflictError(lastConflictStart, i - 1, projectDoc));

                                // save the new range
                                lastRangeCoveredBy = coveredBy[i]; // only re-reference is potentially expensive (copy)
                                // The new range starts at this segment.
                                lastConflictStart = i;
                            }
                            // else nothing, the range continues
                        }
                    }
                    else
                    {
                        // i has no conflict
                        if (lastConflictStart != -1)
                        {
                            // end of a conflict range
                            l.AddRange(createConflictError(lastConflictStart, i - 1, projectDoc));

                            // Harmless: lastRangeCoveredBy is only read while a range is open, and
                            // a new range sets it again.
                            lastRangeCoveredBy = coveredBy[i];
                            // No conflict range is open any more.
                            lastConflictStart = -1;
                        }
                    }
                }

                // Closes a range that reaches the last segment.
                if (lastConflictStart != -1)
                    // end of the last conflict range
                    l.AddRange(createConflictError(lastConflictStart, coveredBy.Length - 1, projectDoc));

                // Callers must first check IsConveredOnlyOnce.
                if (l.Count == 0)
                    throw new InvalidOperationException("No conflicts in the document.");

                return l;
            }

            /// <summary>
            /// Uses the coverer list of the range's first segment, since all segments of a range
            /// share one set. AddWholeCoverage runs at most once per document and role, so two or
            /// more coverers include a view guid. The first view found is paired with each other
            /// coverer.
            /// </summary>
            private IEnumerable<HandoffCheckConflict> createConflictError(int start, int end, ProjectDocument projectDoc)
            {
                ProjectTranslationDocumentInfo theView = null;
                foreach (Guid viewId in coveredBy[start])
                {
                    // The ViewInfos indexer yields null for a guid that is not a view, such as the
                    // document's own guid.
                    if ((theView = projectDoc.ViewInfos[viewId]) != null)
                        // we found the view
                        break;

                    // the view wasn't found here, continue
                }

                // Throws if no coverer is a view of the project.
                if (theView == null)
                    throw new ApplicationException();

                // Example: coverers {D, V1, V2}, where D is the document, give V1 as the view and
                // the conflicts (V1, D) and (V1, V2).
                List<HandoffCheckConflict> ret = new List<HandoffCheckConflict>();
                foreach (Guid covererId in coveredBy[start])
                {
                    // The view is not paired with itself.
                    if (covererId == theView.DocumentGuid)
                        continue;

                    // The coverer is looked up among views first, then among translation
                    // documents.
                    ProjectTranslationDocumentInfo theDoc = 
                        projectDoc.ViewInfos[covererId] ?? (ProjectTranslationDocumentInfo)projectDoc.TranslationInfos[covererId];

                    ret.Add(
                        new HandoffCheckConflict(theView.Name, theDoc.Name, theDoc.IsView, theView.TargetLangCode, start, end)
                    );
                }

                return ret;
            }

            /// <summary>
            /// Order-insensitive comparison by count and membership; [A,B] and [B,A] match. Two
            /// nulls end at the reference check below.
            /// </summary>
            private bool sameDocs(List<Guid> a, List<Guid> b)
            {
                // Exactly one null list means the sets differ.
                if ((a == null && b != null) || (b == null && a != null))
                    return false;

                // Same list, or both null.
                if (a == b)
                    return true;

                // Lists of different lengths cannot hold the same set.
                if (a.Count != b.Count)
                    return false;

                // Every element of a must appear in b.
                for (int i = 0; i < a.Count; i++)
                {
                    if (b.IndexOf(a[i]) == -1)
                        return false;
                }
                return true;
            }
        }
        #endregion
    }
}
