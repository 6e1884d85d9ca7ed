/*
 * Defines the byte codes for a document's workflow stages (translation, first review and second
 * review, each either not started or in progress, bracketed by Unknown and Completed) and two
 * helpers over them. WorkflowStatusToString maps each code to a localized text through the
 * resource manager singleton. IsSameAsUserRole tells whether a status read from the server belongs
 * to the stage of a given assignment role.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	public static class WorkFlowStatus
	{
		/// <summary>
		/// Codes run from 0 to 7 in workflow order, and each stage takes two consecutive values,
		/// not started and then in progress.
		/// </summary>
		public const byte Unknown = 0;
		public const byte TrNotStarted = 1;
		public const byte TrInProgress = 2;
		public const byte R1NotStarted = 3;
		public const byte R1InProgress = 4;
		public const byte R2NotStarted = 5;
		public const byte R2InProgress = 6;		
		public const byte Completed = 7;

        /// <summary>
        /// Each constant has its own resource key of the form Document.WorkflowStatus followed by
        /// the constant's name.
        /// </summary>
        public static string WorkflowStatusToString(byte workflowStatus)
        {
            switch (workflowStatus)
            {
                case Unknown: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.Unknown");
                case TrNotStarted: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.TrNotStarted");
                case TrInProgress: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.TrInProgress");
                case R1NotStarted: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R1NotStarted");
                case R1InProgress: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R1InProgress");
                case R2NotStarted: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R2NotStarted");
                case R2InProgress: return RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.R2InProgress");
                case Completed: return
                        RentaZoResourceManager.Instance.GetTrickyString("Document.WorkflowStatus.Completed");
                // Any byte above 7 throws rather than returning a fallback text.
                default: throw new ArgumentException("unexpectd case");
            }
        }

        /// <summary>
        /// Check if that work flow status on the server is the same as the current roles of current work flow status.
        /// </summary>
        /// <param name="workFlowStatusOnServer">work flow status on server</param>
        /// <param name="documentAssignmentRole">the user role of the document row item for the current user</param>
        /// <returns></returns>
        public static bool IsSameAsUserRole(byte workFlowStatusOnServer, byte documentAssignmentRole)
        {
            // Undefined and project-manager roles are rejected up front because neither maps to a
            // stage in the checks below.
            if (documentAssignmentRole == (byte) DocumentAssignmentRole.NotDefined)
            {
                throw new ArgumentException("The document assignment role must be defined.");
            }

            if (documentAssignmentRole == (byte) DocumentAssignmentRole.ProjectManager)
            {
                throw new ArgumentException("The document assignment role cannot be project manager (for this function to compare).");
            }

            // if document assignment role is translator
            if (documentAssignmentRole == (byte) DocumentAssignmentRole.Translator)
            {
                if (workFlowStatusOnServer == TrNotStarted ||
                    workFlowStatusOnServer == TrInProgress)
                {
                    return true;
                }
            }

            // if document assignment role is Reviewer1
            if (documentAssignmentRole == (byte) DocumentAssignmentRole.Reviewer1)
            {
                if (workFlowStatusOnServer == R1NotStarted ||
                    workFlowStatusOnServer == R1InProgress)
                {
                    return true;
                }
            }

            // if document assignment role is Reviewer2
            if (documentAssignmentRole == (byte) DocumentAssignmentRole.Reviewer2)
            {
                if (workFlowStatusOnServer == R2NotStarted ||
                    workFlowStatusOnServer == R2InProgress)
                {
                    return true;
                }
            }

            // Reached when the status belongs to another stage or is Unknown or Completed, or when
            // the role byte matches none of the three checked roles. For example, Reviewer1 with
            // status 2 (TrInProgress) returns false, while Reviewer1 with status 3 or 4 returned
            // true above.
            return false;
        }
	}
}
