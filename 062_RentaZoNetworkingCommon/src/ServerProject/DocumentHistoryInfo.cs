/*
 * Serializable record of one document history event: which document, when, who acted and the event
 * type, plus optional old and new workflow status and user assignment values.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject
{
    [System.Serializable]
    public class DocumentHistoryInfo
    {
        public Guid DocumentGuid;
        public string DocumentNameAndLang;
        public TimeStamp TimeStamp;
        public Guid ModifierUserId;
        public string ModifierUserName;
        public DocumentHistoryEventType EventType;
        /// <summary>
        /// The nullable old and new pairs can each be null on their own.
        /// </summary>
        public ushort? PreviousWorkflowStatus;
        public ushort? NewWorkflowStatus;
        public Guid? OldUserId;
        public string OldUserName;
        public ushort? OldUserRole;
        public Guid? NewUserId;
        public string NewUserName;
        public ushort? NewUserRole;
        public DateTime? NewUserDeadline;
    }
}
