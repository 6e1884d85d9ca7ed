/*
 * Queues an e-mail that tells the earlier participant in a distributed project's document workflow
 * that work has come back to them. Start first checks the project's notification settings and
 * distribution flag. It then joins the returning user with the document to find that user's role
 * and picks the receiver: the translator for reviewer 1, or reviewer 1 and else the translator for
 * reviewer 2. It builds a WorkReturnMessage and inserts an EMailMessage with its recipients and a
 * queue entry. Every insert is submitted at once through one data context, and a send is requested
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.EMailNotification
{
    /// <summary>
    /// Holds only the document, returning-user and project identifiers given to the constructor;
    /// Start reads them and never changes them.
    /// </summary>
    public class WorkReturn : INotificationFunction
    {
        private Guid DocumentGuid { get; set; }
        private Guid UserGuid { get; set; }
        private Guid ServerProjectGuid { get; set; }

        public WorkReturn(Guid documentGuid, Guid userGuid, Guid serverProjectGuid)
        {
            DocumentGuid = documentGuid;
            UserGuid = userGuid;
            ServerProjectGuid = serverProjectGuid;
        }

        public void Start()
        {
            // The tracked context gathers every insert made in the loop, and the single
            // SubmitChanges below writes them all together.
            using (var dtx = RentaZoServerDtx.CreateTracked())
            {
                var s = NotificationUtils.GetNotificationSettings(ServerProjectGuid);
                // Returning here exits Start completely, so nothing is written and
                // RequestSendMessage is not called either.
                if (!s.NotifyNextParticipantWhenDelivered) return;

                // First throws InvalidOperationException if no project has this Guid, before any
                // e-mail is built.
                var proj = dtx.ServerProjects.First(x => x.Guid.Equals(this.ServerProjectGuid));
                if (!proj.IsDistributed) return;

                var mgr = RentaZoResourceManager.Instance;
                string pmRes = mgr.GetNotificationString("RecipientRole.ProjectManager");

                // Cross join filtered on both Guids, which yields one row for the matching user
                // and document, or none if either is missing. The role checks run in order, so a
                // user who is both TranslatorID and Reviewer1ID counts as Translator.
                var emails = from u in dtx.Users
                             from d in dtx.Documents
                             where u.SID.Equals(UserGuid)
                             where d.DocumentGuid.Equals(DocumentGuid)
                             select new
                             {
                                 FullName = u.FullName,
                                 UserName = u.UserName,
                                 UserGuid = u.SID,
                                 DocumentName = d.Name,
                                 ProjectName = d.ServerProject.Name,
                                 ServerGuid = d.ServerProject.Guid,
                                 RoleType = u.SID.Equals(d.TranslatorID) ? RoleTypes.Translator :
                                    u.SID.Equals(d.Reviewer1ID) ? RoleTypes.Reviewer1 :
                                    u.SID.Equals(d.Reviewer2ID) ? RoleTypes.Reviewer2 :
                                    RoleTypes.Unknown
                             };

                var msgFactory = new NotificationMessageFactory();

                foreach (var email in emails)
                {
                    var message = (WorkReturnMessage)msgFactory.CreateMessage(MessageTypes.WorkReturn);
                    Guid nextReceiverUserGuid = Guid.Empty;
                    message.ServerUrl = ServerConfig.Instance.ClientConnectAddressApplied;
                    message.ProjectName = email.ProjectName;

                    // Users holding none of the three assignments are skipped without a message.
                    if (email.RoleType == RoleTypes.Unknown || email.RoleType == 0)
                        continue;

                    // Reloads the document inside each iteration; the join above already proved it
                    // exists.
                    var doc = dtx.Documents.Where(x => x.DocumentGuid == this.DocumentGuid).First();

                    // A returning translator has no earlier participant, so no case matches. No
                    // message is then queued when no recipient user was found.
                    switch (email.RoleType)
                    {
                        // reviewer1 returned his job - info back to the translator
                        case RoleTypes.Reviewer1:
                            if (doc.TranslatorID != null)
                            {
                                // First throws if TranslatorID points at no user row.
                                var nxt = dtx.Users.Where(x => x.SID == doc.TranslatorID).First();
                                nextReceiverUserGuid = nxt.SID;
                                // A missing deadline becomes an empty string; otherwise the
                                // value's default ToString text is used.
                                message.Deadline = doc.TranslatorDeadline == null ? string.Empty : doc.TranslatorDeadline.ToString();
                                message.FullUserName = nxt.FullName;
                                message.LoginName = nxt.UserName;
                                message.Role = NotificationUtils.GetRoleTypeString(RoleTypes.Translator);
                            }
                            break;

                        // reviewer2 returned his job - info back to reviewer1 or translator
                        case RoleTypes.Reviewer2:
                            // Reviewer 1 is preferred. Only when no reviewer 1 is assigned does
                            // the message go back to the translator. If neither is assigned,
                            // nothing is sent.
                            if (doc.Reviewer1ID != null)
                            {
                                var nxt = dtx.Users.Where(x => x.SID == doc.Reviewer1ID).First();
                                nextReceiverUserGuid = nxt.SID;
                                message.Deadline = doc.Reviewer1Deadline == null ? string.Empty : doc.Reviewer1Deadline.ToString();
                                message.FullUserName = nxt.FullName;
                                message.LoginName = nxt.UserName;
                                message.Role = NotificationUtils.GetRoleTypeString(RoleTypes.Reviewer1);
                            }
                            else if (doc.TranslatorID != null)
                            {
                                var nxt = dtx.Users.Where(x => x.SID == doc.TranslatorID).First();
                                nextReceiverUserGuid = nxt.SID;
                                message.Deadline = doc.TranslatorDeadline == null ? string.Empty : doc.TranslatorDeadline.ToString();
                                message.FullUserName = nxt.FullName;
                                message.LoginName = nxt.UserName;
                                message.Role = NotificationUtils.GetRoleTypeString(RoleTypes.Translator);
                            }
                            break;
                    }

                    // Guid.Empty here means no branch found an assigned earlier participant.
                    if (nextReceiverUserGuid == Guid.Empty)
                        continue;

                    message.DocumentName = doc.Name;
                    // PreviousRole names the returning user's role, while Role, set in the switch,
                    // names the receiver's role.
                    message.PreviousRole = NotificationUtils.GetRoleTypeString(email.RoleType);

                    // This one Guid links the message, each recipient and the queue entry to each
                    // other.
                    Guid emailGuid = Guid.NewGuid();
                    var recipient = new EMailRecipient
                    {
                        Guid = Guid.NewGuid(),
                        EMailGuid = emailGuid,
                        IsCC = false,
                        RecipientRole = message.Role,
                        UserGuid = nextReceiverUserGuid
                    };
                    var recipients = new EntitySet<EMailRecipient> { recipient };
                    var emailMessage = new EMailMessage
                    {
                        Guid = emailGuid,
                        MessageType = (byte)MessageTypes.WorkReturn,
                        ServerProjectGuid = email.ServerGuid,
                        MessageXML = message.GetXmlFromObject(),
                        EMailRecipients = recipients,
                        EMailQueues = new EntitySet<EMailQueue>
                        {
                            new EMailQueue { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
                        }
                    };

                    // With KeepPMOnCC set, every project user whose ProjectRoles equals 2 is added
                    // as a CC recipient, labelled with the project-manager role string read
                    // earlier.
                    if (s.KeepPMOnCC)
                    {
                        emailMessage.EMailRecipients.AddRange(
                            from item in dtx.ServerProjects.First(x => x.Guid.Equals(email.ServerGuid)).ServerProjectUsers
                            where item.ProjectRoles == 2
                            select new EMailRecipient
                            {
                                Guid = Guid.NewGuid(),
                                EMailGuid = emailGuid,
                                IsCC = true,
                                RecipientRole = pmRes,
                                UserGuid = item.UserSID
                            });
                    }

                    // Inserting the message also inserts its attached recipient and queue entities
                    // when the context submits.
                    dtx.EMailMessages.InsertOnSubmit(emailMessage);
                }

                // Runs even when the loop queued nothing.
                dtx.SubmitChanges();
            }
            // Called after the context is disposed, so the send request comes after the messages
            // have been committed.
            NotificationUtils.RequestSendMessage(null);
        }
    }
}
