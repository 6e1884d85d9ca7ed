using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.Security.Server;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, ServerProjectManager.ChangeWorkflowStatus and
    /// ServerProjectModificationJob.) Logs the events of the documents' history (a manual workflow step change, a change of
    /// assignee or deadline) that ServerProjectManager.ListServerProjectDocumentHistory lists, through 238's ServerProjectDAL.
    /// </summary>
    public static class ServerDocumentHistoryManager
    {
        /// <summary>
        /// Logs that the document's workflow step was set by hand from workflowStatus to newWorkflowStatus by the caller.
        /// </summary>
        public static void ManualWorkflowStatusChange(Guid serverProjectGuid, Guid documentGuid, byte workflowStatus, byte newWorkflowStatus)
        {
            ServerProjectDAL.AddDocumentHistoryItem(serverProjectGuid, new DocumentHistoryInfo
            {
                DocumentGuid = documentGuid,
                TimeStamp = TimeStamp.UtcNow,
                ModifierUserId = currentUser(),
                EventType = DocumentHistoryEventType.ManualWorkflowChange,
                PreviousWorkflowStatus = workflowStatus,
                NewWorkflowStatus = newWorkflowStatus
            });
        }

        /// <summary>
        /// Logs the changes of assignees and deadlines that the project's changed documents carry against the stored ones. Called
        /// before the changes are written.
        /// </summary>
        public static void AssignmentOrDeadlineChange(ServerProjectDetailedInfo spdi)
        {
            if (spdi == null || spdi.ServerProjectTranslationDocs == null)
            {
                return;
            }

            Guid serverProjectGuid = spdi.ServerProjectInfo.Guid;
            Dictionary<Guid, ServerProjectTranslationDocInfo> stored = ServerProjectDAL.ListServerProjectTranslationDocs(serverProjectGuid)
                .GroupBy(d => d.DocumentGuid).ToDictionary(g => g.Key, g => g.First());
            Guid modifier = currentUser();

            foreach (ServerProjectTranslationDocInfo doc in spdi.ServerProjectTranslationDocs.UpdateList)
            {
                ServerProjectTranslationDocInfo old;
                if (!stored.TryGetValue(doc.DocumentGuid, out old))
                {
                    continue;
                }

                string nameAndLang = string.Format("{0} ({1})", doc.Name, doc.TargetLangCode);
                logRole(serverProjectGuid, doc.DocumentGuid, nameAndLang, modifier, DocumentAssignmentRole.Translator,
                    old.TranslatorId, old.TranslatorDeadline, doc.TranslatorId, doc.TranslatorDeadline);
                logRole(serverProjectGuid, doc.DocumentGuid, nameAndLang, modifier, DocumentAssignmentRole.Reviewer1,
                    old.Reviewer1Id, old.Reviewer1Deadline, doc.Reviewer1Id, doc.Reviewer1Deadline);
                logRole(serverProjectGuid, doc.DocumentGuid, nameAndLang, modifier, DocumentAssignmentRole.Reviewer2,
                    old.Reviewer2Id, old.Reviewer2Deadline, doc.Reviewer2Id, doc.Reviewer2Deadline);
            }
        }

        private static void logRole(Guid serverProjectGuid, Guid documentGuid, string nameAndLang, Guid modifier, byte role,
            Guid? oldUser, DateTime? oldDeadline, Guid? newUser, DateTime? newDeadline)
        {
            DocumentHistoryEventType eventType;
            if (oldUser != newUser)
            {
                eventType = DocumentHistoryEventType.AssignmentChange;
            }
            else if (newUser.HasValue && oldDeadline != newDeadline)
            {
                eventType = DocumentHistoryEventType.DeadlineChange;
            }
            else
            {
                return;
            }

            ServerProjectDAL.AddDocumentHistoryItem(serverProjectGuid, new DocumentHistoryInfo
            {
                DocumentGuid = documentGuid,
                DocumentNameAndLang = nameAndLang,
                TimeStamp = TimeStamp.UtcNow,
                ModifierUserId = modifier,
                EventType = eventType,
                OldUserId = oldUser,
                OldUserRole = oldUser.HasValue ? role : (ushort?)null,
                NewUserId = newUser,
                NewUserRole = newUser.HasValue ? role : (ushort?)null,
                NewUserDeadline = newDeadline
            });
        }

        private static Guid currentUser()
        {
            return Session.Current != null ? Session.Current.UserSid : Guid.Empty;
        }
    }
}
