using System;
using System.Linq;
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
