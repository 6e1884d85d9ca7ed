/*
 * Decides which assignments go to in-country reviewers. TryGetIcrAssignments screens pending
 * automatic-assignment changes against a set of reviewer user IDs. FilterIcrAssignments gathers
 * existing user assignments from selected documents or divisions and keeps those whose users are
 * reviewers in the project, taking that reviewer set from IcrGroupClientHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;

namespace RentaZo.Project.ServerProject.InCountryReview
{
    internal class IcrUserAssignmentClientAssistant
    {
        public static bool TryGetIcrAssignments(
            HashSet<Guid> icrUserIds,
            AutoAssignmentResult assignmentChanges,
            out AssignmentItem[] icrAssignments)
        {
            // The out value stays null when no reviewer IDs are given, so callers must check the
            // return value first.
            icrAssignments = null;

            if (icrUserIds is not null && icrUserIds.Any())
            {
                icrAssignments = assignmentChanges.Assigments.ToList()
                    .Where(ai => IsIcrAssignment(ai, icrUserIds))
                    .ToArray();

                // True only if at least one change qualifies; the array is set, possibly empty,
                // whenever IDs were given.
                return icrAssignments.Any();
            }

            return false;
        }

        private static bool IsIcrAssignment(AssignmentItem assignmentChange, HashSet<Guid> icrUserIds)
        {
            if (assignmentChange.AssignmentType is AutoAssignmentTypes.Subvendor
                or AutoAssignmentTypes.Unassign)
            {
                return false;
            }

            // Only SimpleAssign, FirstAccept and GroupSourcing qualify, and every member must be a
            // reviewer; an empty MemberGuids list passes All.
            return assignmentChange.AssignmentType
              is AutoAssignmentTypes.SimpleAssign or AutoAssignmentTypes.FirstAccept or AutoAssignmentTypes.GroupSourcing
              && assignmentChange.MemberGuids.All(icrUserIds.Contains);
        }

        public static DocumentAssignmentInfo[] FilterIcrAssignments(
            ServerProjectDocument projectDocument,
            List<SelectedServerTranslationItem> docsOrDivs)
        {
            HashSet<Guid> icrUserGuidsInProject = IcrGroupClientHelper.GetIcrUserIdsInProject(projectDocument);

            return docsOrDivs
              .SelectMany(docOrDiv =>
                  docOrDiv.IsDocumentDivision ?
                  docOrDiv.DivisionInfo.WorkflowInfo.Assignments.UserAssignments()
                  : docOrDiv.DocInfo.Assignments.UserAssignments())
              .Where(ai => IsIcrAssignment(ai, icrUserGuidsInProject))
              .ToArray();
        }

        public static bool IsIcrAssignment(DocumentAssignmentInfo assignmentInfo, HashSet<Guid> icrUserGuidsInProject)
        {
            if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo singleUserAssignmentInfo)
            {
                return icrUserGuidsInProject.Any(u => u.Equals(singleUserAssignmentInfo.AssignedUserGuid));
            }
            else if (assignmentInfo is ChaotsourcingDocumentAssignmentDetailsInfo chaotsourcingDocAssignmentInfo)
            {
                // Every user must be a reviewer; with no users, All yields true.
                return chaotsourcingDocAssignmentInfo.UserGuids.All(u => icrUserGuidsInProject.Contains(u));
            }
            else if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo biddingAssignmentInfo)
            {
                // A concrete assigned user is checked alone; if none is set or it equals the
                // multiple-user marker, every bidding user must be a reviewer.
                if (biddingAssignmentInfo.AssignedUserGuid.HasValue && !biddingAssignmentInfo.AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid))
                {
                    return icrUserGuidsInProject.Any(u => u == biddingAssignmentInfo.AssignedUserGuid.Value);
                }

                return biddingAssignmentInfo.BiddingUsers.All(u => icrUserGuidsInProject.Contains(u.UserGuid));
            }

            // Other assignment kinds are not counted as reviewer assignments.
            return false;
        }
    }
}
