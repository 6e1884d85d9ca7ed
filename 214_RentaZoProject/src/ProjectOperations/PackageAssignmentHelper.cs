/*
 * Decides which document-role assignments of a distributed, package-enabled project are currently
 * out in a downloaded package and not yet delivered. Both public methods check the two project
 * flags, then run each candidate through the per-document check. That check looks up the document,
 * tests its workflow status and single assigned user, and then replays that user's downloaded
 * packages in time order.
 */
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ProjectOperations
{
    public class PackageAssignmentHelper
    {
        /// <summary>
        /// Filters the given assignments and keeps their order. It returns null when either project
        /// flag is off or no assignments are passed, whereas the method below returns an empty
        /// array in that case.
        /// </summary>
        public static DocumentRoleId[] GetPackageAssignmentsInProgress(
            ServerProjectInfo projectInfo,
            ServerPackageInfoCollection? packages,
            IList<ServerProjectTranslationDocInfo2>? docs,
            DocumentRoleId[]? assignments)
        {
            if (!projectInfo.AllowPackageCreation)
                return null;

            if (!projectInfo.IsDistributed)
                return null;

            if (assignments == null || !assignments.Any())
                return null;

            var result = new List<DocumentRoleId>();
            foreach (var assignment in assignments)
            {
                if (isDocInProgress(docs, assignment, packages))
                    result.Add(assignment);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Takes its candidates from every role assignment of every document instead of from a
        /// supplied list.
        /// </summary>
        public static DocumentRoleId[] GetAllPackageAssignmentsInProgress(
            ServerProjectInfo projectInfo,
            ServerPackageInfoCollection? packages,
            IList<ServerProjectTranslationDocInfo2>? docs)
        {
            if (!projectInfo.AllowPackageCreation || !projectInfo.IsDistributed)
                return new DocumentRoleId[0];

            var result = new List<DocumentRoleId>();
            foreach (var doc in docs)
            {
                foreach (var assignment in doc.Assignments)
                {
                    if (isDocInProgress(doc, assignment.RoleId, packages))
                        result.Add(new DocumentRoleId(doc.DocumentGuid, assignment.RoleId));
                }
            }

            return result.ToArray();
        }

        private static bool isDocInProgress(
            IList<ServerProjectTranslationDocInfo2>? docs,
            DocumentRoleId assignmentId,
            ServerPackageInfoCollection? packages)
        {
            // An assignment whose document is not in the list is treated as not in progress.
            var doc = docs
                .FirstOrDefault(d => d.DocumentGuid == assignmentId.DocumentId);
            if (doc == null)
                return false;

            return isDocInProgress(doc, assignmentId.RoleId, packages);
        }

        private static bool isDocInProgress(
            ServerProjectTranslationDocInfo2 doc,
            ushort roleId,
            ServerPackageInfoCollection? packages)
        {
            if (!WorkflowStatusHelper.IsWorkflowStatusInProgressInRole(doc.WorkflowStatus, roleId))
                return false;

            // Only single-user role assignments qualify; any other assignment type for the role
            // returns false.
            if (doc.Assignments[roleId] is not SingleUserRoleAssignmentDetailsInfo assignment)
                return false;

            if (!assignment.AssignedUserGuid.HasValue)
                return false;

            if (assignment.User.Delivered != null)
                return false;

            // Only packages this user downloaded are replayed, oldest download first, so the last
            // matching package decides the outcome.
            var latestDownloads = packages
                .Where(p => p.Status == ServerPackageStatus.Downloaded && p.UserGuid == assignment.AssignedUserGuid)
                .OrderBy(p => p.Downloaded);

            bool lastActionWasDownload = false;
            foreach (var package in latestDownloads)
            {
                // A package containing the document in this role sets the flag, and a package
                // listing the document as removed, in any role, clears it. Other packages leave it
                // unchanged. Example: an earlier download containing the document followed by a
                // later package that removes it gives false.
                if (package.Content.Documents.Any(d => d.DocumentGuid == doc.DocumentGuid && d.Role == roleId))
                {
                    lastActionWasDownload = true;
                }
                else if (package.Content.RemovedDocuments.Any(d => d.DocumentGuid == doc.DocumentGuid))
                {
                    lastActionWasDownload = false;
                }
            }

            return lastActionWasDownload;
        }
    }
}
