/*
 * Interprets a document's workflow status, a ushort code, relative to a user's assignment role,
 * which is also a ushort. It turns statuses into display strings, maps statuses to role codes, and
 * answers whether a status belongs to the role's own stage, an earlier or later stage, is in
 * progress, or means the user is finished. The comparison methods reject Undefined and
 * ProjectManager roles with ArgumentException; the IgnorePM and OrPM wrappers answer for
 * ProjectManager before those checks run. Some statuses are compared as hex literals and others as
 * MWWorkflowStatus constants. WorkflowStatusAvailableForSubvendor combines ToUserRole with the
 * per-role task table in DocumentWorkflowInfo2.
 */
using System;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    public static class WorkflowStatusHelper
    {
        /// <summary>
        /// Maps 0 and the multiples of 1000 from 1000 to 7000 to localized strings by resource key.
        /// Any other value, such as 2500, throws ArgumentException.
        /// </summary>
        public static string WorkflowStatusToString(ushort workflowStatus)
        {
            return workflowStatus switch
            {
                0 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.Unknown"),
                1000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.TrNotStarted"),
                2000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.TrInProgress"),
                3000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R1NotStarted"),
                4000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R1InProgress"),
                5000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R2NotStarted"),
                6000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R2InProgress"),
                7000 => RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.Completed"),
                _ => throw new ArgumentException("unexpectd case"),
            };
        }

        /// <summary>
        /// Return if workflow status from server is the same as the document role of the user.
        /// </summary>
        public static bool IsSameAsUserRole(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            // The comparison methods below share these two guards. Undefined and ProjectManager
            // roles throw, and any other role not named in the return expression simply yields
            // false.
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Undefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }
            if (RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager == documentAssignmentRole)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }
            // Each role matches two statuses given as hex literals: Translator 0x3e8 and 0x7d0
            // (1000 and 2000), Reviewer1 0xbb8 and 0xfa0 (3000 and 4000), and Reviewer2 0x1388 and
            // 0x1770 (5000 and 6000). Because && binds tighter than ||, the unparenthesized last
            // term still groups correctly. The statuses 0 and 7000 match no role.
            return (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Translator
                    && (workFlowStatusOnServer == 0x3e8 || workFlowStatusOnServer == 0x7d0)) 
                || (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1 
                    && (workFlowStatusOnServer == 0xbb8 || workFlowStatusOnServer == 0xfa0)) 
                || documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2 
                    && (workFlowStatusOnServer == 0x1388 || workFlowStatusOnServer == 0x1770);
        }

        /// <summary>
        /// Convert workflow status to user role
        /// </summary>
        public static ushort ToUserRole(ushort workFlowStatus)
        {
            // Each pair of statuses collapses to one value: 1000 or 2000 give 0x3e8, 3000 or 4000
            // give 0x7d0, and 5000 or 6000 give 0xbb8. WorkflowStatusAvailableForSubvendor uses
            // the result as an index into SubvendorTasks.
            if (workFlowStatus == 0x3e8 || workFlowStatus == 0x7d0)
                return 0x3e8;
            if (workFlowStatus == 0xbb8 || workFlowStatus == 0xfa0)
                return 0x7d0;
            if (workFlowStatus == 0x1388 || workFlowStatus == 0x1770)
                return 0xbb8;
            // Every other status, including 0 and 7000, returns 0x7f.
            return 0x7f;
        }

        /// <summary>
        /// Return if workflow status from server is the same as the document role of the user;
        /// false if the document is in PM role.
        /// </summary>
        public static bool IsSameAsUserRoleIgnorePM(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            // ProjectManager returns false before IsSameAsUserRole's guards can throw; an
            // Undefined role still throws there.
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager)
            {
                return false;
            }
            return IsSameAsUserRole(workFlowStatusOnServer, documentAssignmentRole);
        }

        /// <summary>
        /// Return if workflow status from server is the same as the document role of the user
        /// or the document is in PM role
        /// </summary>
        public static bool IsSameAsUserRoleOrPM(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            // Like the method above, except that ProjectManager returns true.
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager)
            {
                return true;
            }
            return IsSameAsUserRole(workFlowStatusOnServer, documentAssignmentRole);
        }

        /// <summary>
        /// True when the status belongs to a stage before the role: Reviewer1 with
        /// ReadyForTranslation or InTranslation, and Reviewer2 with those two or either Review1
        /// status. No term names Translator, so a Translator always gets false.
        /// </summary>
        public static bool IsWorkflowStatusForPreviousUserRole(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Undefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }
            if (RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager == documentAssignmentRole)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }
            return documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation) 
                || (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1 
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation 
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation));
        }

        /// <summary>
        /// The reverse of the previous check: Translator gets true for any Review1 or Review2
        /// status, Reviewer1 gets true for the Review2 statuses, and Reviewer2 always gets false.
        /// Completed is not counted as a later stage here.
        /// </summary>
        public static bool IsWorkflowStatusForFollowingUserRole(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Undefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }
            if (RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager == documentAssignmentRole)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }
            return (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Translator
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2))
                || (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        || workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2));
        }

        /// <summary>
        /// True only for the role's own In status, e.g. Reviewer1 with InReview1; a Ready status
        /// returns false.
        /// </summary>
        public static bool IsWorkflowStatusInProgressInRole(ushort workFlowStatusOnServer, ushort documentAssignmentRole)
        {
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Undefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }
            if (RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager == documentAssignmentRole)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }
            return documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Translator
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation)
                || (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1))
                || documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2
                    && (workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2);
        }

        /// <summary>
        /// The role guards run before the Completed check, so an Undefined or ProjectManager role
        /// throws even for a completed document. Otherwise Completed counts as finished for every
        /// role, and any other status counts only if it belongs to a later stage. For example, a
        /// Translator is finished when the status is InReview1 but not when it is InTranslation.
        /// </summary>
        public static bool IsUserFinishedWithDocumentBasedOnWorkflowStatus(ushort workFlowStatusOnServer,
            ushort documentAssignmentRole)
        {
            if (documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Undefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }
            if (RentaZo.MTInterfaces.MWAssignmentRole.ProjectManager == documentAssignmentRole)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }
            if ((workFlowStatusOnServer == RentaZo.MTInterfaces.MWWorkflowStatus.Completed))
            {
                return true;
            }
            return IsWorkflowStatusForFollowingUserRole(workFlowStatusOnServer, documentAssignmentRole);
        }

        /// <summary>
        /// Checks a target workflowStatus against the document's current status in wi by requiring
        /// subvendor tasks for particular roles. The outer switch picks the target group, each
        /// inner test picks the current group, and the result requires non-null tasks for the roles
        /// listed in that branch. For example, moving an InReview2 document to InTranslation needs
        /// Translator, Reviewer1 and Reviewer2 tasks, while moving a ReadyForTranslation document
        /// to InReview1 needs Translator and Reviewer1 tasks.
        /// </summary>
        public static bool WorkflowStatusAvailableForSubvendor(DocumentWorkflowInfo2 wi, ushort workflowStatus)
        {
            // Document is not assigned in this user roles
            if (wi.SubvendorTasks[ToUserRole(wi.WorkflowStatus)] == null)
                return false;
            switch (workflowStatus)
            {
                case RentaZo.MTInterfaces.MWWorkflowStatus.Undefined:
                    return false;

                case RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation:
                case RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation:
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Undefined
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Completed)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2] != null;
                    // A current status outside the listed groups leaves the case here, and the
                    // method returns false at the end.
                    break;
                case RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1:
                case RentaZo.MTInterfaces.MWWorkflowStatus.InReview1:
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Undefined
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Completed)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2] != null;
                    break;
                case RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2:
                case RentaZo.MTInterfaces.MWWorkflowStatus.InReview2:
                case RentaZo.MTInterfaces.MWWorkflowStatus.Completed:
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Undefined
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Translator] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview1)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1] != null
                            && wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2] != null;
                    if (wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.InReview2
                        || wi.WorkflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Completed)
                        return wi.SubvendorTasks[RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2] != null;
                    break;
                default:
                    // A target status outside the named constants throws, whereas an unknown
                    // current status yields false.
                    throw new ArgumentOutOfRangeException();
            }
            return false;
        }

        /// <summary>
        /// True when the status is the role's own Ready status, e.g. ReadyForReview1 with
        /// Reviewer1. Roles are not validated here, so Undefined or ProjectManager simply return
        /// false.
        /// </summary>
        public static bool WorkflowStatusNeedChanging(ushort workflowStatus, ushort documentAssignmentRole)
        {
            return (workflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation
                        && documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Translator) 
                    || (workflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview1
                        && documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1)
                    || (workflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForReview2
                        && documentAssignmentRole == RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2);
        }

        /// <summary>
        /// Returns the In status that belongs to a working role; ProjectManager, Undefined and any
        /// other role throw ArgumentOutOfRangeException.
        /// </summary>
        public static ushort GetWorkflowStatusInProgressBasedOnRole(ushort assignmentRole)
        {
            switch (assignmentRole)
            {
                case RentaZo.MTInterfaces.MWAssignmentRole.Translator:
                    return RentaZo.MTInterfaces.MWWorkflowStatus.InTranslation;
                case RentaZo.MTInterfaces.MWAssignmentRole.Reviewer1:
                    return RentaZo.MTInterfaces.MWWorkflowStatus.InReview1;
                case RentaZo.MTInterfaces.MWAssignmentRole.Reviewer2:
                    return RentaZo.MTInterfaces.MWWorkflowStatus.InReview2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(assignmentRole));
            }
        }
    }
}
