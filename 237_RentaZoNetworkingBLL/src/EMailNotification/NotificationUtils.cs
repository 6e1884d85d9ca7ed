using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.EMailNotification
{
    /// <summary>
    /// The mail helper of the notification functions (WorkReturn, ReviewerFeedback, WorkflowStatusChanged, ...).
    /// In no part of the first commit: written from its callers, with only the members they use.
    /// A user's role and deadline in a document are read as WorkReturn reads the role. A project's settings are the XML in its NotificationSettings column (the column 238's
    /// CloneServerProjectNotificationSettings copies); the queued mails are the EMailMessage rows.
    /// </summary>
    public static class NotificationUtils
    {
        /// <summary>
        /// Raised when a notification function has stored its mails; the server's mail sender
        /// (not in the first commit) listens and sends the queue.
        /// </summary>
        public static event Action<Guid?> SendRequested;

        /// <summary>
        /// The sender's name and address of the server's mails (the server's mail configuration; ServerDocStatusChangeNotificationJob
        /// writes them in its From).
        /// </summary>
        public static string SenderName => RentaZo.Networking.Common.ServerConfig.ServerConfig.Instance.EmailConfig?.SenderName;

        public static string SenderAddress => RentaZo.Networking.Common.ServerConfig.ServerConfig.Instance.EmailConfig?.SenderAddress;

        /// <summary>The project's settings; the defaults where the project holds none.</summary>
        public static NotificationSettings GetNotificationSettings(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                var xml = dtx.ServerProjects.Single(sp => sp.Guid.Equals(serverProjectGuid)).NotificationSettings;
                if (xml == null)
                    return NotificationSettings.GetDefaultSettings();
                using (var reader = xml.CreateReader())
                {
                    return (NotificationSettings)new XmlSerializer(typeof(NotificationSettings)).Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// (Written from ServerProjectManager.) Stores the project's settings as the XML of its NotificationSettings column, which
        /// GetNotificationSettings reads.
        /// </summary>
        public static void SetNotificationSettings(NotificationSettings notificationSettings, Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                var serverProject = dtx.ServerProjects.Single(sp => sp.Guid.Equals(serverProjectGuid));
                var document = new XDocument();
                using (var writer = document.CreateWriter())
                {
                    new XmlSerializer(typeof(NotificationSettings)).Serialize(writer, notificationSettings);
                }
                serverProject.NotificationSettings = document.Root;
                dtx.SubmitChanges();
            }
        }

        /// <summary>(Written from ServerProjectManager.) Whether the project has been distributed to its participants.</summary>
        public static bool IsDistributed(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                return dtx.ServerProjects.Single(sp => sp.Guid.Equals(serverProjectGuid)).IsDistributed;
            }
        }

        /// <summary>(Written from ServerProjectManager.) Removes the project's mails with their recipients, attachments and queue entries.</summary>
        public static void ClearNotificationHistory(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                var messages = dtx.EMailMessages.Where(m => m.ServerProjectGuid == serverProjectGuid).ToList();
                foreach (var message in messages)
                {
                    dtx.EMailQueues.DeleteAllOnSubmit(message.EMailQueues);
                    dtx.EMailAttachments.DeleteAllOnSubmit(message.EMailAttachments);
                    dtx.EMailRecipients.DeleteAllOnSubmit(message.EMailRecipients);
                }
                dtx.EMailMessages.DeleteAllOnSubmit(messages);
                dtx.SubmitChanges();
            }
        }

        /// <summary>(Written from ServerProjectManager.) Puts the mail into the send queue (unless it waits there) and asks the sender to send it.</summary>
        public static void AddEmailToQueue(Guid emailGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                if (!dtx.EMailQueues.Any(q => q.EMailGuid == emailGuid))
                {
                    dtx.EMailQueues.InsertOnSubmit(new EMailQueue { Guid = Guid.NewGuid(), EMailGuid = emailGuid });
                    dtx.SubmitChanges();
                }
            }
            RequestSendMessage(emailGuid);
        }

        /// <summary>(Written from ServerProjectManager.) Puts the project's mails not yet sent into the send queue and asks the sender to send the queue.</summary>
        public static void AddProjectEmailsToQueue(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                var unsent = dtx.EMailMessages.Where(m => m.ServerProjectGuid == serverProjectGuid && m.SendDate == null && !m.EMailQueues.Any())
                    .Select(m => m.Guid).ToList();
                foreach (Guid emailGuid in unsent)
                {
                    dtx.EMailQueues.InsertOnSubmit(new EMailQueue { Guid = Guid.NewGuid(), EMailGuid = emailGuid });
                }
                dtx.SubmitChanges();
            }
            RequestSendMessage(null);
        }

        /// <summary>(Written from ServerProjectManager.) The mail type's name in the mail history ("NotificationMessageTypes.WorkReturn", ...).</summary>
        public static string GetMessageTypeString(NotificationMessageTypes messageType)
        {
            return RentaZoResourceManager.Instance.GetNotificationString("NotificationMessageTypes." + messageType);
        }

        /// <summary>
        /// (Written from ServerProjectManager.) The participants of the project's documents (translators and reviewers) who have no
        /// e-mail address, so the distribution mails (Distribution) cannot reach them.
        /// </summary>
        public static List<InvalidEmail> GetUsersWithInvalidEmails(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                List<Guid> participants = getParticipants(dtx, serverProjectGuid);
                return dtx.Users.Where(u => participants.Contains(u.SID) && (u.Email == null || u.Email == ""))
                    .Select(u => new InvalidEmail { UserGuid = u.SID, UserName = u.UserName, EmailAddress = u.Email }).ToList();
            }
        }

        /// <summary>
        /// (Written from ServerProjectManager.) What stands in the way of distributing the project: a document nobody is assigned
        /// to (AssignmentError) and participants without an e-mail address (EmailError).
        /// </summary>
        public static DistributionErrors GetDistributionErrors(Guid serverProjectGuid)
        {
            DistributionErrors errors = DistributionErrors.NoError;
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                if (dtx.Documents.Any(d => d.ProjectGuid == serverProjectGuid && d.TranslatorID == null && d.Reviewer1ID == null && d.Reviewer2ID == null))
                    errors |= DistributionErrors.AssignmentError;
            }
            if (GetUsersWithInvalidEmails(serverProjectGuid).Count > 0)
                errors |= DistributionErrors.EmailError;
            return errors;
        }

        /// <summary>The users assigned to a role in any document of the project.</summary>
        private static List<Guid> getParticipants(RentaZoServerDtx dtx, Guid serverProjectGuid)
        {
            var documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid)
                .Select(d => new { d.TranslatorID, d.Reviewer1ID, d.Reviewer2ID }).ToList();
            return documents.SelectMany(d => new[] { d.TranslatorID, d.Reviewer1ID, d.Reviewer2ID })
                .Where(id => id != null).Select(id => id.Value).Distinct().ToList();
        }

        /// <summary>The role's name in a mail ("RecipientRole.Translator", ...).</summary>
        internal static string GetRoleTypeString(RoleTypes roleType)
        {
            return RentaZoResourceManager.Instance.GetNotificationString("RecipientRole." + roleType);
        }

        /// <summary>The name of the user's role in a stored document (AssignmentChange): translator, then reviewers, else Unknown.</summary>
        internal static string GetRoleTypeString(Guid userGuid, Document document)
        {
            return GetRoleTypeString(GetRoleType(userGuid, document.TranslatorID, document.Reviewer1ID, document.Reviewer2ID));
        }

        /// <summary>The name of the user's role in an incoming document (AssignmentChange).</summary>
        internal static string GetRoleTypeString(Guid userGuid, ServerProjectTranslationDocInfo document)
        {
            return GetRoleTypeString(GetRoleType(userGuid, document.TranslatorId, document.Reviewer1Id, document.Reviewer2Id));
        }

        /// <summary>The deadline of the user's role in the document; null for no role or no deadline.</summary>
        internal static DateTime? GetCorrespondingDeadLine(Guid userGuid, ServerProjectTranslationDocInfo document)
        {
            switch (GetRoleType(userGuid, document.TranslatorId, document.Reviewer1Id, document.Reviewer2Id))
            {
                case RoleTypes.Translator: return document.TranslatorDeadline;
                case RoleTypes.Reviewer1: return document.Reviewer1Deadline;
                case RoleTypes.Reviewer2: return document.Reviewer2Deadline;
                default: return null;
            }
        }

        /// <summary>The first role the user holds, in the order WorkReturn checks them.</summary>
        private static RoleTypes GetRoleType(Guid userGuid, Guid? translatorId, Guid? reviewer1Id, Guid? reviewer2Id)
        {
            return userGuid.Equals(translatorId) ? RoleTypes.Translator :
                userGuid.Equals(reviewer1Id) ? RoleTypes.Reviewer1 :
                userGuid.Equals(reviewer2Id) ? RoleTypes.Reviewer2 :
                RoleTypes.Unknown;
        }

        /// <summary>Whether a mail with an attachment has already gone to the user in this project.</summary>
        public static bool HasAttachmentSent(RentaZoServerDtx dtx, Guid userGuid, Guid serverProjectGuid)
        {
            return dtx.EMailMessages.Any(m => m.ServerProjectGuid == serverProjectGuid
                && m.EMailAttachments.Any()
                && m.EMailRecipients.Any(r => r.UserGuid == userGuid));
        }

        /// <summary>Asks the mail sender to send the queue (one mail by its guid, or all with null).</summary>
        public static void RequestSendMessage(Guid? emailGuid)
        {
            SendRequested?.Invoke(emailGuid);
        }
    }
}
