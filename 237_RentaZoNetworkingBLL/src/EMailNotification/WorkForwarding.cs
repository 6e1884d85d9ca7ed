/*
 * Queues a work-forward e-mail for the participant who follows a given user in a document's
 * translator, reviewer 1, reviewer 2 chain. Start runs only for distributed server projects whose
 * notification settings ask for the next participant to be told. It works out the user's role on
 * the document and picks the next assigned reviewer. It then inserts an EMailMessage with its
 * recipient, a queue entry, an optional attachment and optional project-manager CC recipients.
 * Everything is submitted in one SubmitChanges, and RequestSendMessage is called after the data
 * context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data.Linq;
using RentaZo.Common;
using RentaZo.Networking.DAL;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectFile;
using RentaZo.Networking.Common;
using Bridarix.Utils;

namespace RentaZo.Networking.BLL.EMailNotification
{
    /// <summary>
    /// An INotificationFunction whose state is fixed by the constructor; Start does all the work
    /// and can be called more than once, queuing a new message each time.
    /// </summary>
    public class WorkForwarding : INotificationFunction
    {
        /// <summary>
        /// The document whose project, reviewer assignments and deadlines decide who is notified
        /// and what the message says.
        /// </summary>
        private Guid DocumentGuid
        {
            get;
            set;
        }

        /// <summary>
        /// The user compared against the document's TranslatorID, Reviewer1ID and Reviewer2ID to
        /// find the role being forwarded from.
        /// </summary>
        private Guid UserId
        {
            get;
            set;
        }

        /// <summary>
        /// Copied into the message body and into the attached ProjectFile.
        /// </summary>
        private string ServerURL
        {
            get;
            set;
        }

        /// <summary>
        /// No validation: a Guid that matches no document makes the First call in Start throw.
        /// </summary>
        public WorkForwarding( Guid documentGuid, Guid userId, string serverURL )
        {
            DocumentGuid = documentGuid;
            UserId = userId;
            ServerURL = serverURL;
        }

        public void Start()
        {
            // Inserts are queued on this context, so SubmitChanges has to run before the using
            // block disposes it.
            using ( RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked() )
            {
                // First throws if the document does not exist. Documents in non-distributed
                // projects produce no mail, and RequestSendMessage is not called either.
                if ( dtx.Documents.First( x => x.DocumentGuid == DocumentGuid ).ServerProject.IsDistributed == false )
                    return;

                // Settings are read per server project and used later for the gate, the attachment
                // rule and PM CC.
                NotificationSettings notificationSettings = NotificationUtils.GetNotificationSettings( dtx.Documents.First( x => x.DocumentGuid == DocumentGuid ).ServerProject.Guid );
                // Returning here skips both the insert and the send request.
                if ( notificationSettings.NotifyNextParticipantWhenDelivered == false )
                    return;

                RentaZoResourceManager resourceManager = RentaZoResourceManager.Instance;
                resourceManager.GetNotificationString( "Message.WorkForward.Subject" );
                // Label given to every project-manager CC recipient added below.
                string pmRes = resourceManager.GetNotificationString( "RecipientRole.ProjectManager" );                

                // A cross join of users and documents, filtered to the one user and the one
                // document. The loop therefore runs for each matching pair and not at all if the
                // user is missing.
                var emailsQ = from u in dtx.Users
                              from d in dtx.Documents
                              select new
                              {
                                  u,
                                  d
                              }
                              into r
                              where r.u.SID == UserId && r.d.DocumentGuid == DocumentGuid
                              select new
                              {
                                  // The user's name fields feed the attachment and fallback
                                  // recipient. The document and project fields identify what is
                                  // being forwarded.
                                  FullName = r.u.FullName,
                                  UserName = r.u.UserName,
                                  UserGuid = r.u.SID,
                                  DocumentName = r.d.Name,
                                  ProjectName = r.d.ServerProject.Name,
                                  ServerGuid = r.d.ServerProject.Guid,
                                  RoleType = ( ( r.u.SID == ( Guid )r.d.TranslatorID ) ? RoleTypes.Translator : ( ( r.u.SID == ( Guid )r.d.Reviewer1ID ) ? RoleTypes.Reviewer1 : ( ( r.u.SID == ( Guid )r.d.Reviewer2ID ) ? RoleTypes.Reviewer2 : RoleTypes.Unknown ) ) )
                              }
                              ;

                // One factory serves every row of the query.
                NotificationMessageFactory factory = new NotificationMessageFactory();
                foreach ( var email in emailsQ )
                {
                    // A null from CreateMessage leaves workForwardMsg null and skips the row. A
                    // message of another type makes the cast throw.
                    WorkForwardMessage workForwardMsg = ( WorkForwardMessage )factory.CreateMessage( MessageTypes.WorkForward );
                    // These stay empty when no next participant is found. An empty recipientEmail
                    // means nothing is inserted for this row.
                    string recipientEmail = string.Empty;
                    string deadline = string.Empty;
                    string fullUserName = string.Empty;
                    string userName = string.Empty;
                    Guid recipientUserGuid = Guid.Empty;

                    if ( workForwardMsg != null )
                    {
                        workForwardMsg.ServerUrl = ServerURL;
                        workForwardMsg.ProjectName = email.ProjectName;

                        // With an Unknown role no next participant is chosen, so only DocumentName
                        // is set and no e-mail is queued.
                        if ( email.RoleType != RoleTypes.Unknown )
                        {
                            workForwardMsg.PreviousRole = NotificationUtils.GetRoleTypeString( email.RoleType );
                            // Pairs the document with its server project by ProjectGuid; First
                            // throws if no project matches.
                            var currentResult = ( from d in dtx.Documents
                                                  from sp in dtx.ServerProjects
                                                  select new
                                                  {
                                                      d,
                                                      sp
                                                  }
                             into r
                             where r.d.DocumentGuid == DocumentGuid && r.d.ProjectGuid == r.sp.Guid
                             select new
                             {
                                 CurrentDoc = r.d,
                                 CurrentProj = r.sp
                             } ).First();

                            if ( currentResult != null )
                            {
                                switch ( email.RoleType )
                                {
                                    // Translator forwards to reviewer 1 if one is assigned,
                                    // otherwise to reviewer 2. If neither is assigned,
                                    // recipientEmail stays empty and no mail is sent.
                                    case RoleTypes.Translator:
                                        if ( currentResult.CurrentDoc.Reviewer1ID.HasValue == true )
                                        {
                                            workForwardMsg.Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer1 );
                                            recipientEmail = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer1ID ).First().Email;
                                            {
                                                {
                                                    // A null deadline becomes an empty string; otherwise
                                                    // the value's default ToString text is used.
                                                    deadline = ( currentResult.CurrentDoc.Reviewer1Deadline == null ) ? string.Empty : currentResult.CurrentDoc.Reviewer1Deadline.ToString();
                                                    fullUserName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer1ID ).First().FullName;
                                                    userName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer1ID ).First().UserName;
                                                    recipientUserGuid = ( Guid )currentResult.CurrentDoc.Reviewer1ID;
                                                }
                                            }
                                        }
                                        else
                                            if ( currentResult.CurrentDoc.Reviewer2ID.HasValue == true )
                                            {
                                                workForwardMsg.Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer2 );
                                                recipientEmail = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().Email;
                                                {
                                                    deadline = ( currentResult.CurrentDoc.Reviewer2Deadline == null ) ? "" : currentResult.CurrentDoc.Reviewer2Deadline.ToString();
                                                    fullUserName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().FullName;
                                                    userName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().UserName;
                                                    recipientUserGuid = ( Guid )currentResult.CurrentDoc.Reviewer2ID;
                                                }
                                            }
                                        break;
                                    // Reviewer 1 forwards only to reviewer 2. Reviewer 2 has no
                                    // case here, so delivery by reviewer 2 queues nothing.
                                    case RoleTypes.Reviewer1:
                                        if ( currentResult.CurrentDoc.Reviewer2ID.HasValue == true )
                                        {
                                            workForwardMsg.Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer2 );
                                            recipientEmail = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().Email;
                                            {
                                                deadline = ( currentResult.CurrentDoc.Reviewer2Deadline == null ) ? string.Empty : currentResult.CurrentDoc.Reviewer2Deadline.ToString();
                                                fullUserName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().FullName;
                                                userName = dtx.Users.Where( x => x.SID == ( Guid )currentResult.CurrentDoc.Reviewer2ID ).First().UserName;
                                                recipientUserGuid = ( Guid )currentResult.CurrentDoc.Reviewer2ID;
                                            }
                                        }
                                        break;
                                }
                                // Copied even when no next participant was found, in which case
                                // all three are empty strings.
                                workForwardMsg.Deadline = deadline;
                                workForwardMsg.FullUserName = fullUserName;
                                workForwardMsg.LoginName = userName;
                            }
                        }
                        workForwardMsg.DocumentName = email.DocumentName;

                        // The message is only built and queued when a recipient address was
                        // resolved.
                        if ( !string.IsNullOrEmpty( recipientEmail ) )
                        {
                            // Shared key that ties the message to its recipients, queue entry and
                            // attachment.
                            Guid messageGuid = Guid.NewGuid();

                            // The primary recipient is never CC. Its UserGuid falls back to the
                            // forwarding user when no next-participant Guid was set.
                            EMailRecipient recipient = new EMailRecipient()
                            {
                                Guid = Guid.NewGuid(),
                                EMailGuid = messageGuid,
                                IsCC = false,
                                RecipientRole = workForwardMsg.Role,
                                UserGuid = ( recipientUserGuid == Guid.Empty ? email.UserGuid : recipientUserGuid )
                            };
                            EntitySet<EMailRecipient> es = new EntitySet<EMailRecipient>() { recipient };

                            // Attachment is added only when the project setting asks for it and
                            // HasAttachmentSent reports none sent yet for this recipient and
                            // project. As a result, each recipient is sent it once per project.
                            bool addAttachment = notificationSettings.AttachDistributionFile &&
                                                !NotificationUtils.HasAttachmentSent( dtx, recipient.UserGuid, email.ServerGuid );

                            // MessageXML is the serialized WorkForwardMessage, filled in above
                            // with role, previous role, deadline and names.
                            EMailMessage msg = new EMailMessage()
                            {
                                Guid = messageGuid,
                                MessageType = ( byte )MessageTypes.WorkForward,
                                ServerProjectGuid = email.ServerGuid,
                                MessageXML = workForwardMsg.GetXmlFromObject(),
                                EMailRecipients = es,
                                EMailQueues = new EntitySet<EMailQueue>()
                                {
                                    new EMailQueue()
                                    {
                                        // A single queue entry per message, linked by messageGuid.
                                        Guid = Guid.NewGuid(),
                                        EMailGuid = messageGuid
                                    }
                                },
                                EMailAttachments = addAttachment ? new EntitySet<EMailAttachment>()
                                {
                                    new EMailAttachment()
                                    {
                                        // The attachment bytes are a serialized ProjectFile built
                                        // from the project Guid, ServerURL and email.UserName,
                                        // which is the user given by UserId.
                                        Guid = Guid.NewGuid(),
                                        EMailGuid = messageGuid,
                                        Attachment = SerializationHelper.SerializeXMLToMemory( new ProjectFile(
                                                        email.ServerGuid,
                                                        ServerURL,
                                                        email.UserName ) ).ToArray()
                                    }
                                } : null
                            };

                            // Every ServerProjectUser whose ProjectRoles equals the ProjectManager
                            // value is added as a CC recipient on the same message.
                            if ( notificationSettings.KeepPMOnCC )
                            {
                                // include project managers in CC
                                msg.EMailRecipients.AddRange( dtx.ServerProjects.Where( x => x.Guid == email.ServerGuid ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).Select( x => new EMailRecipient()
                                {
                                    Guid = Guid.NewGuid(),
                                    EMailGuid = messageGuid,
                                    IsCC = true,
                                    RecipientRole = pmRes,
                                    UserGuid = x.UserSID
                                } ) );
                            }                            

                            // Only marks the message for insertion; nothing reaches the database
                            // until SubmitChanges.
                            dtx.EMailMessages.InsertOnSubmit( msg );
                        }
                    }
                }

                // Writes every queued message in one submit, and runs even when nothing was
                // inserted.
                dtx.SubmitChanges();
            }

            // Called after the context is disposed, so the messages just submitted are already
            // stored when sending is requested.
            NotificationUtils.RequestSendMessage( null );
        }
    }
}
