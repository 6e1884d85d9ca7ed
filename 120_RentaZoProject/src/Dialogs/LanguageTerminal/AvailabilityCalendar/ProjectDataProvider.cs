/*
 * Turns a project's documents, divisions and an optional tentative auto-assignment into a list of
 * per-user tasks with progress and size for the availability calendar. HandleNewVirtualAssignment
 * stores assignment parameters and a random seed. GenerateTasks reruns the auto-assignment from
 * them, lets fillDocsAndAssignments merge its results for selected documents with the current
 * assignments of every document and division, and then groups the resulting items into UserTask
 * objects. ClearTentativeAssignments drops the stored parameters, so later calls show only current
 * assignments. The parameters, seed and result fields are the state shared across these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.Project.ProjectOperations.UserTasks;
using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class ProjectDataProvider
	{
		/// <summary>
		/// Only the GUIDs of the selected documents are kept, in a set, because
		/// fillDocsAndAssignments only tests membership. The detailed info is held as given and
		/// read again on every GenerateTasks call.
		/// </summary>
		public ProjectDataProvider(ClientServerProjectDetailedInfo serverProjectDetailedInfo, List<ServerProjectTranslationDocInfo2> selectedDocuments)
		{
            this.serverProjectDetailedInfo = serverProjectDetailedInfo;
            this.selectedDocuments = new HashSet<Guid>(selectedDocuments.Select(d => d.DocumentGuid));
        }

		/// <summary>
		/// Once both fields are null, the next GenerateTasks skips auto-assignment and builds tasks
		/// from the documents' current assignments alone.
		/// </summary>
		public void ClearTentativeAssignments()
		{
            autoAssignmentParams = null;
            autoAssignmentResult = null;
		}

		/// <summary>
		/// Generates the user tasks from the selected documents.
		/// </summary>
		/// <param name="defaultUnit"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>The generated user tasks</returns>
		/// <exception cref="NotImplementedException"></exception>
		/// <exception cref="OperationCanceledException"></exception>
		public List<UserTask> GenerateTasks(UC3DefaultUnit defaultUnit, CancellationToken cancellationToken)
		{
            // While parameters are stored, the auto-assignment is rerun on every call with the
            // stored seed. Repeated calls with unchanged parameters and seed therefore pass the
            // same inputs to AutoAssign.Assign.
            if (autoAssignmentParams != null)
            {
                autoAssignmentResult = AutoAssign.Assign(autoAssignmentParams, distributeRandomSeed);
            }

            cancellationToken.ThrowIfCancellationRequested();

            // documentsAndSlices gets an entry for each document or division that added an item to
            // the list, so the indexer lookups by DocumentOrSliceGuid in the grouping below always
            // find their key.
            var documentsAndSlices = new Dictionary<Guid, DocItem>();
            var assignments = new List<AssignmentItemWithState>();
            fillDocsAndAssignments(documentsAndSlices, assignments);

            // Start times are computed before the grouping below, which uses StartTime as part of
            // its key.
            UserTasksHelper.CalculateStartTimes(assignments);

            cancellationToken.ThrowIfCancellationRequested();

            var tasks = new List<UserTask>();
            // Items are grouped by user, then by role, deadline, start time, target language and
            // apply state, and each inner group becomes one UserTask. Example: a user with the
            // same role on three documents that share deadline, start and language, where one item
            // is Tentative, gets two tasks: one of two documents and one of one.
            foreach (var projTaskForUser in assignments.GroupBy(x => x.UserId))
            {
		        // In the key, Item4 is the target language and Item5 is the apply state; both are
		        // read back when the task is built.
		        foreach (var userTask in projTaskForUser.GroupBy(x => Tuple.Create(x.Role, x.Deadline, x.StartTime, documentsAndSlices[x.DocumentOrSliceGuid].TargetLang, x.UserTaskState)))
		        {
                    var docsInTask = new UserTaskDocCountAccumulator();
                    var segsInTask = new UserTaskSegmentCountAccumulator();

		            // User name, id, role, deadline and start time are taken from the first item.
		            // The key guarantees that role, deadline, start time and user id are equal
		            // across the group.
		            var firstInTask = userTask.First();

		            // The accumulators sum the segment counts and the per-role document states
		            // over every document or division in the group.
		            foreach (var assItem in userTask)
		            {
		                var docItem = documentsAndSlices[assItem.DocumentOrSliceGuid];
		                segsInTask.AppendDoc(docItem);
		                docsInTask.AppendDoc(docItem, assItem.Role);
		            }

		            // The delivered and not-started flags are true only when the accumulator's
		            // matching count equals its total document count. Progress uses the role from
		            // the group key.
		            tasks.Add(new UserTask(serverProjectDetailedInfo.ServerProjectInfo.Name, serverProjectDetailedInfo.ServerProjectInfo.Guid,
		                                   firstInTask.UserName, firstInTask.UserId, firstInTask.Role, userTask.Key.Item4, firstInTask.Deadline, firstInTask.StartTime,
		                                   docsInTask.DeliveredDocs == docsInTask.AllDocsInTask, docsInTask.NotStartedDocs == docsInTask.AllDocsInTask,
		                                   new UserTaskProgressAndSize(getProgress(defaultUnit, userTask.Key.Item1, segsInTask.SegmentCounts), getTaskSize(defaultUnit, segsInTask)),
		                                   userTask.Key.Item5));
		        }
            }

            cancellationToken.ThrowIfCancellationRequested();

		    return tasks;
		}

        /// <returns>Users can have multiple languages. Key: user guid, value: collection of role-languages</returns>
        public Dictionary<Guid, Dictionary<ushort /*roleid*/, HashSet<string> /*lang*/>> GetLanguagesFromPeopleAndLanguagesMatrix()
        {
            // The result maps a user GUID to role ids, and each role id to a set of language
            // codes. A language listed twice for the same user and role is stored once.
            var userLangs = new Dictionary<Guid, Dictionary<ushort, HashSet<string>>>();
            foreach (var info in serverProjectDetailedInfo.AutoAssignInfo)
            {
                info.Members.ForEach(u =>
                {
                    // Members that are subvendor groups are skipped, so only individual members
                    // appear in the result.
                    if (!u.MemberIsSubvendorGroup)
                    {
                        Dictionary<ushort, HashSet<string>> roleAndLangs;
                        if (!userLangs.TryGetValue(u.MemberGuid, out roleAndLangs))
                        {
                            roleAndLangs = new Dictionary<ushort, HashSet<string>>();
                            userLangs.Add(u.MemberGuid, roleAndLangs);
                        }

                        HashSet<string> langsForRole;
                        if (!roleAndLangs.TryGetValue(info.RoleId, out langsForRole))
                        {
                            langsForRole = new HashSet<string>();
                            roleAndLangs.Add(info.RoleId, langsForRole);
                        }
                        
                        langsForRole.Add(info.LanguageCode);
                    }
                });
            }

            return userLangs;
        }

        /// <summary>
        /// Only stores the parameters and seed. The auto-assignment itself runs in the next
        /// GenerateTasks call. The method returns true.
        /// </summary>
        public bool HandleNewVirtualAssignment(ushort role, AutoAssignmentParams autoAssignmentParams, int distributeRandomSeed)
        {
            this.autoAssignmentParams = autoAssignmentParams;
            this.distributeRandomSeed = distributeRandomSeed;
            return true;
        }

        private ClientServerProjectDetailedInfo serverProjectDetailedInfo;

        private HashSet<Guid> selectedDocuments;

        /// <summary>
        /// GenerateTasks sets this from autoAssignmentParams, and fillDocsAndAssignments reads it.
        /// Null means there are no tentative assignments.
        /// </summary>
        private AutoAssignmentResult autoAssignmentResult;
        private AutoAssignmentParams autoAssignmentParams;
        private int distributeRandomSeed;

        /// <summary>
        /// Walks every document in the project, not only the selected ones, plus each division of
        /// divided documents. It appends assignment items and registers a DocItem for each document
        /// or division that produced any item.
        /// </summary>
        private void fillDocsAndAssignments(Dictionary<Guid, DocItem> documents, List<AssignmentItemWithState> assignments)
        {
            //If we have an LT project, take the start date of the project, otherwise take the creation time.
            var defaultTaskStart = serverProjectDetailedInfo.LTProjectInfo != null
                ? serverProjectDetailedInfo.LTProjectInfo.StartDate
                : serverProjectDetailedInfo.ServerProjectInfo.CreationTime;

            foreach (ServerProjectTranslationDocInfo2 doc in serverProjectDetailedInfo.Documents)
            {
                // Only selected documents can take tentative assignments. The others always use
                // their current assignments.
                bool isDocSelected = selectedDocuments.Contains(doc.DocumentGuid);

                ServerProjectTranslationDocInfo2 originalDoc = serverProjectDetailedInfo.OriginalDocuments[doc.DocumentGuid];

	            bool wasDocAdded = false;
	            foreach (var roleId in DocumentUserRoles.RoleIds)
	            {
                    RentaZo.Project.ProjectOperations.Assignment.AssignmentItem tentativeAssignment = null;
                    if (isDocSelected && autoAssignmentResult != null)
                    {
                        tentativeAssignment = autoAssignmentResult.FindAssignment(doc.DocumentGuid, roleId);
                    }

                    // Falls back to the current assignment when the document is not selected or
                    // the auto-assignment has nothing for this role. The item is AlreadyApplied
                    // when the current assignment equals the original document's, otherwise
                    // NotApplied.
                    if (!isDocSelected || tentativeAssignment == null)
                    {
                        TaskApplyState userTaskType = originalDoc.Assignments[roleId].AssignmentEquals(doc.Assignments[roleId])
                                                          ? TaskApplyState.AlreadyApplied
                                                          : TaskApplyState.NotApplied;
                        wasDocAdded |= fillAssignmentsForDocOrDiv(doc.DocumentGuid, doc.Assignments[roleId], assignments, defaultTaskStart, userTaskType);
                    }
                    else if (tentativeAssignment.AssignmentType == AutoAssignmentTypes.SimpleAssign)
                    {
                        // A SimpleAssign result adds one Tentative item for its first member only.
                        // A tentative result of any other type adds nothing for this role.
                        fillTentativeAssignmentsForDocOrDiv(doc.DocumentGuid, tentativeAssignment.MemberGuids[0], tentativeAssignment.MemberNames[0], tentativeAssignment.Deadline, defaultTaskStart, roleId, assignments);
                        wasDocAdded = true;
                    }
	            }
	            
	            // Dictionary.Add throws on a repeated key, so every document and division GUID
	            // must be distinct across the project.
	            if (wasDocAdded)
                {
                    documents.Add(doc.DocumentGuid, new DocItem(doc.WorkflowStatus, doc.TargetLangCode, doc.DocumentInfo.AnalyzedSize, doc.ProgressInfo));
                }

                // Divisions never take tentative assignments. Their apply state is found by
                // comparing against the division with the same GUID in the original document.
                if (doc.IsDivided)
                {
                    foreach (var division in doc.Divisions)
                    {
                        DocDivisionInfo2 originalDiv = originalDoc.Divisions.FirstOrDefault(x => x.DivisionGuid == division.DivisionGuid);

		                bool wasDivAdded = false;
		                foreach (var roleId in DocumentUserRoles.RoleIds)
		                {
                            TaskApplyState userTaskType = originalDiv.WorkflowInfo.Assignments[roleId].AssignmentEquals(division.WorkflowInfo.Assignments[roleId])
                                                              ? TaskApplyState.AlreadyApplied
                                                              : TaskApplyState.NotApplied;
                            wasDivAdded |= fillAssignmentsForDocOrDiv(division.DivisionGuid, division.WorkflowInfo.Assignments[roleId], assignments, defaultTaskStart, userTaskType);
		                }
		                
		                if (wasDivAdded)
                        {
                            // A division's DocItem takes its parent document's target language,
                            // and its own status, size and segment statistics.
                            documents.Add(division.DivisionGuid, new DocItem(division.WorkflowInfo.WorkflowStatus, doc.TargetLangCode, division.AnalyzedSize, division.SegmentStatistics));
                        }
                    }
                }
            }
        }

	    /// <summary>
	    /// Tentative items get the same default start as current assignments, and the Tentative
	    /// apply state.
	    /// </summary>
	    private void fillTentativeAssignmentsForDocOrDiv(Guid docOrDivGuid, Guid userGuid, string userName, DateTime deadline, DateTime defaultTaskStart, ushort role, List<AssignmentItemWithState> assignments)
	    {
            assignments.Add(new AssignmentItemWithState(userGuid, userName, docOrDivGuid, role, deadline, serverProjectDetailedInfo.ServerProjectInfo.Guid, serverProjectDetailedInfo.ServerProjectInfo.Name, defaultTaskStart, TaskApplyState.Tentative));
	    }

	    /// <summary>
	    /// A single-user assignment adds one item, and a chaotsourcing assignment adds one item per
	    /// listed user. Any other assignment type adds none and returns false. Chaotsourcing
	    /// returns true even when its user list is empty.
	    /// </summary>
	    private bool fillAssignmentsForDocOrDiv(Guid docOrDivGuid, DocumentAssignmentInfo roleAssignment, List<AssignmentItemWithState> assignments, DateTime defaultTaskStart, TaskApplyState userTaskType)
        {
		    bool wasDocAdded = false;
		    if (roleAssignment is SingleUserRoleAssignmentDetailsInfo)
		    {
		        wasDocAdded = true;
                var sur = (SingleUserRoleAssignmentDetailsInfo)roleAssignment;
		        assignments.Add(new AssignmentItemWithState(sur.User.UserGuid, sur.User.UserName, docOrDivGuid, roleAssignment.RoleId, roleAssignment.Deadline, serverProjectDetailedInfo.ServerProjectInfo.Guid, serverProjectDetailedInfo.ServerProjectInfo.Name, defaultTaskStart, userTaskType));
            }
		    else if (roleAssignment is ChaotsourcingDocumentAssignmentDetailsInfo)
		    {
		        wasDocAdded = true;
                ChaotsourcingDocumentAssignmentDetailsInfo cai = (ChaotsourcingDocumentAssignmentDetailsInfo)roleAssignment;
                foreach (UserHeaderInfo user in cai.Users)
                {
                    assignments.Add(new AssignmentItemWithState(user.UserGuid, user.UserName, docOrDivGuid, roleAssignment.RoleId, roleAssignment.Deadline, serverProjectDetailedInfo.ServerProjectInfo.Guid, serverProjectDetailedInfo.ServerProjectInfo.Name, defaultTaskStart, userTaskType));
                }
            }
		    return wasDocAdded;
	    }

        /// <summary>
        /// Size uses the raw counts for total units and the weighted counts for weighted units. Any
        /// other unit throws NotImplementedException.
        /// </summary>
        private static double getTaskSize(UC3DefaultUnit defaultUnit, UserTaskSegmentCountAccumulator segmentCountAcc)
        {
            switch (defaultUnit)
            {
                case UC3DefaultUnit.TotalCharacterCount:
                    return segmentCountAcc.SegmentCounts.CharsAll;
                case UC3DefaultUnit.WeightedCharacterCount:
                    return segmentCountAcc.WeightedCounts.WeightedChars;
                case UC3DefaultUnit.TotalWordCount:
                    return segmentCountAcc.SegmentCounts.WordsAll;
                case UC3DefaultUnit.WeightedWordCount:
                    return segmentCountAcc.WeightedCounts.WeightedWords;

                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Progress is the percentage of non-locked units the role has completed, truncated by
        /// integer division. Total and weighted units both use the same unweighted character or
        /// word counts. Example: 400 characters, 0 locked and 150 confirmed for role 1000 give
        /// 150*100/400 = 37. Roles other than 1000, 2000 and 3000 report 100.
        /// </summary>
        private static int getProgress(UC3DefaultUnit defaultUnit, ushort role, SegmentCounts segmentCounts)
        {
            switch (defaultUnit)
            {
                case UC3DefaultUnit.TotalCharacterCount:
                case UC3DefaultUnit.WeightedCharacterCount:
                    int charsToTranslate = segmentCounts.CharsAll - segmentCounts.CharsLocked;
                    // When nothing is left to translate, because the counts are empty or fully
                    // locked, progress is 100; this also keeps the division below from dividing by
                    // zero.
                    if (charsToTranslate == 0)
                    {
                        return 100;
                    }
                    else if (role == 1000)
                    {
                        return segmentCounts.CharsConfirmed * 100 / charsToTranslate;
                    }
                    else if (role == 2000)
                    {
                        return segmentCounts.CharsReviewer1Confirmed * 100 / charsToTranslate;
                    }
                    else if (role == 3000)
                    {
                        return segmentCounts.CharsProofread * 100 / charsToTranslate;
                    }

                    return 100;

                case UC3DefaultUnit.TotalWordCount:
                case UC3DefaultUnit.WeightedWordCount:
                    // Words follow the same rules as characters: a zero remainder gives 100, and a
                    // role-specific counter gives a truncated percentage.
                    int wordsToTranslate = segmentCounts.WordsAll - segmentCounts.WordsLocked;
                    if (wordsToTranslate == 0)
                    {
                        return 100;
                    }

                        if (role == 1000)
                        {
                            return segmentCounts.WordsConfirmed * 100 / wordsToTranslate;
                        }
                        else if (role == 2000)
                        {
                            return segmentCounts.WordsReviewer1Confirmed * 100 / wordsToTranslate;
                        }
                        else if (role == 3000)
                        {
                            return segmentCounts.WordsProofread * 100 / wordsToTranslate;
                        }
                        return 100;

                default: throw new NotImplementedException();
            }
        }
    }
}
