/*
 * Turns a set of document assignment changes for one server project into queued notification
 * e-mails. The new, deleted and updated document lists are taken at construction, and Start walks
 * them in that order. New documents produce assigned-to mails and deleted documents produce
 * taken-from mails. Updated documents are compared with their stored rows to find cleared roles,
 * filled roles and swapped users. Each mail is added as an EMailMessage with its recipient, queue
 * and optional attachment rows to one data context. Everything is submitted in a single
 * SubmitChanges, after which a send is requested.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

using RentaZo.Common.Data;
using RentaZo.Networking.DAL;
using RentaZo.Common;
using SerializationHelper = Bridarix.Utils.SerializationHelper; // its namespace RentaZo.Common.Helpers is in no part
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject.ProjectFile;

namespace RentaZo.Networking.BLL.EMailNotification
{
	/// <summary>
	/// Implements INotificationFunction; the only entry point is Start, which needs the lists and
	/// project Guid set by the constructor.
	/// </summary>
	public class AssignmentChange : INotificationFunction
	{
		/// <summary>
		/// Gets or sets the new list.
		/// </summary>
		/// <value>The new list.</value>
		private IEnumerable<Common.ServerProject.ServerProjectTranslationDocInfo> NewList
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the delete list.
		/// </summary>
		/// <value>The delete list.</value>
		private IEnumerable<Common.ServerProject.ServerProjectTranslationDocInfo> DeleteList
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the update list.
		/// </summary>
		/// <value>The update list.</value>
		IEnumerable<Common.ServerProject.ServerProjectTranslationDocInfo> UpdateList
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the project GUID.
		/// </summary>
		/// <value>The project GUID.</value>
		Guid ServerProjectGuid
		{
			get;
			set;
		}

		/// <summary>
		/// The server URL.
		/// </summary>
		private readonly String _serverURL;

		/// <summary>
		/// Initializes a new instance of the <see cref="RentaZo.Networking.BLL.EMailNotification.AssignmentChange"/> class.
		/// </summary>
		public AssignmentChange( ChangeTrackinList<Common.ServerProject.ServerProjectTranslationDocInfo> items, Guid serverProjectGuid )
		{
			// The three lists are kept as the enumerables exposed by the change-tracking list, so
			// Start enumerates whatever they yield at that time.
			this.NewList = items.NewList;
			this.DeleteList = items.DeleteList;
			this.UpdateList = items.UpdateList;
			this.ServerProjectGuid = serverProjectGuid;

			// The client connect address is read once here and reused for the update mails and for
			// every project-file attachment.
			_serverURL = ServerConfig.Instance.ClientConnectAddressApplied;
		}

		#region INotificationFunction Members


		/// <summary>
		/// Starts this instance.
		/// </summary>
		public void Start()
		{
			// A single data context holds every inserted message, so either all mails of this run
			// reach the database at the final SubmitChanges or none do.
			using( RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked() )
			{
				// First throws if no server project has this Guid; a project that is not
				// distributed gets no mails and no send request at all.
				if( !dtx.ServerProjects.Where( x => x.Guid.Equals( ServerProjectGuid ) ).First().IsDistributed )
					return;

				// These settings gate the whole run and decide, for each mail, whether project
				// managers are copied and whether a distribution file is attached.
				NotificationSettings notificationSetting = NotificationUtils.GetNotificationSettings( ServerProjectGuid );

				if( !notificationSetting.NotifyParticipantsWhenAssign )
					return;

				// One factory serves all three lists; each call to CreateMessage yields a fresh
				// message object that is then cast to the type matching the requested message
				// type.
				NotificationMessageFactory messageFactory = new NotificationMessageFactory();
				var mngr = RentaZoResourceManager.Instance;
				// Localised placeholder role, used as PreviousRole on assignment mails and as Role
				// on taken-from mails.
				String NoRole = mngr.GetNotificationString( "Message.General.EmptyRole" );
				// Localised role label given to every project manager copied on a mail.
				String pmRes = mngr.GetNotificationString( "RecipientRole.ProjectManager" );

				// For each new document, up to three recipients are found: its translator, first
				// reviewer and second reviewer, each carrying that role's name and deadline.
				foreach( var newDocument in NewList )
				{
					// get users who are going to receive an assignment message
					var userInfoToList = from u in dtx.Users
										 from sp in dtx.ServerProjects
										 where u.Email != null && u.SID.Equals( newDocument.TranslatorId ) && sp.Guid.Equals( ServerProjectGuid )
										 select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Translator ), Deadline = ( newDocument.TranslatorDeadline == null ? "" : ( newDocument.TranslatorDeadline.ToString() ) ), DocumentName = newDocument.Name };

					// Same shape as the translator query so the three results can be combined by
					// Union; only the id, role and deadline columns differ.
					var userInfoReviewer1List = from u in dtx.Users
												from sp in dtx.ServerProjects
												where u.Email != null && u.SID.Equals( newDocument.Reviewer1Id ) && sp.Guid.Equals( ServerProjectGuid )
												select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer1 ), Deadline = ( newDocument.Reviewer1Deadline == null ? "" : ( newDocument.Reviewer1Deadline.ToString() ) ), DocumentName = newDocument.Name };

					var userInfoReviewer2List = from u in dtx.Users
												from sp in dtx.ServerProjects
												where u.Email != null && u.SID.Equals( newDocument.Reviewer2Id ) && sp.Guid.Equals( ServerProjectGuid )
												select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer2 ), Deadline = ( newDocument.Reviewer2Deadline == null ? "" : ( newDocument.Reviewer2Deadline.ToString() ) ), DocumentName = newDocument.Name };

					// One message object per document is reused for all its recipients; this works
					// because each EMailMessage captures the XML at creation, before the next
					// recipient overwrites the fields.
					UserAssignedToMessage userAssignedToMessage = ( UserAssignedToMessage )messageFactory.CreateMessage( MessageTypes.UserAssignedTo );

					// Union compares the anonymous objects by every property, so a user holding
					// two roles on one document stays twice with different Role values and gets
					// two mails; only fully identical rows merge.
					foreach( var userInfo in ( ( userInfoToList.ToList() ).Union( userInfoReviewer1List.ToList() ).Union( userInfoReviewer2List.ToList() ) ) )
					{
						Guid emailGuid;
						userAssignedToMessage.FullUserName = userInfo.FullName;
						userAssignedToMessage.LoginName = userInfo.UserName;
						// These loops read the address from ServerConfig again instead of using
						// _serverURL, so they pick up the value current at Start.
						userAssignedToMessage.ServerUrl = ServerConfig.Instance.ClientConnectAddressApplied;
						userAssignedToMessage.ProjectName = userInfo.Name;
						userAssignedToMessage.Role = userInfo.Role;
						userAssignedToMessage.PreviousRole = NoRole;
						userAssignedToMessage.Deadline = userInfo.Deadline;
						userAssignedToMessage.DocumentName = userInfo.DocumentName;

						// The queries already drop null addresses; this check also drops empty
						// ones, and skipped users get no message row at all.
						if( !string.IsNullOrEmpty( userInfo.Email ) )
						{
							// The same Guid links the message to its recipient, queue and
							// attachment rows, so it must be created before those child objects.
							emailGuid = Guid.NewGuid();
							EMailRecipient recipient = new EMailRecipient()
							{
								Guid = Guid.NewGuid(),
								EMailGuid = emailGuid,
								IsCC = false,
								RecipientRole = userInfo.Role,
								UserGuid = userInfo.SID
							};
							// The main recipient is kept in a variable so its user id can be
							// checked for a previously sent attachment just below.
							EntitySet<EMailRecipient> recipients = new EntitySet<EMailRecipient>() { recipient };

							// The project file is attached only when the setting asks for it and
							// HasAttachmentSent returns false for this user and project.
							bool isAttachmentNeeded = notificationSetting.AttachDistributionFile
								&&
								!NotificationUtils.HasAttachmentSent( dtx, recipient.UserGuid, ServerProjectGuid );

							// MessageXML is a snapshot of the reused message object taken now; the
							// queue row marks the mail as waiting to be sent.
							EMailMessage eMailMessage =
								new EMailMessage()
								{
									Guid = emailGuid,
									MessageType = ( byte )MessageTypes.UserAssignedTo,
									MessageXML = userAssignedToMessage.GetXmlFromObject(),
									ServerProjectGuid = ServerProjectGuid,
									EMailRecipients = recipients,
									EMailQueues = new EntitySet<EMailQueue>()
									{
										new EMailQueue()
										{ Guid = Guid.NewGuid(), EMailGuid = emailGuid }
									},
									EMailAttachments =
									isAttachmentNeeded ?
									new EntitySet<EMailAttachment>()
									{
										new EMailAttachment()
										{
											// The attachment is a ProjectFile for this project,
											// server address and the recipient's login name,
											// serialised to XML and stored as bytes.
											Guid = Guid.NewGuid(),
											EMailGuid = emailGuid,
											Attachment = SerializationHelper.SerializeXMLToMemory( new ProjectFile( ServerProjectGuid,
												this._serverURL, userAssignedToMessage.LoginName ) ).ToArray()
										}
									}
									: null
								};

							// When managers are copied, every project user whose ProjectRoles
							// equals the project manager value is added as a CC recipient, looked
							// up again for each mail.
							if( notificationSetting.KeepPMOnCC )
							{
								eMailMessage.EMailRecipients.AddRange
								(
									dtx.ServerProjects.Where( x => x.Guid.Equals( ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == (int)ProjectRoleTypes.ProjectManager ).
										Select( x => new EMailRecipient()
										{
											Guid = Guid.NewGuid(),
											EMailGuid = emailGuid,
											IsCC = true,
											RecipientRole = pmRes,
											UserGuid = x.UserSID
										} )
								);
							}
							// Only staged here; nothing reaches the database until SubmitChanges
							// at the end.
							dtx.EMailMessages.InsertOnSubmit( eMailMessage );
						}
					}
				}

				// Deleted documents mirror the new-document path but send taken-from mails, with
				// no deadline and no attachment.
				foreach( var deletedDocument in DeleteList )
				{
					// get users who are going to receive an deassignment message
					var userInfoToList = from u in dtx.Users
										 from sp in dtx.ServerProjects
										 where u.Email != null && u.SID.Equals( deletedDocument.TranslatorId ) && sp.Guid.Equals( ServerProjectGuid )
										 select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Translator ), DocumentName = deletedDocument.Name };

					var userInfoReviewer1List = from u in dtx.Users
												from sp in dtx.ServerProjects
												where u.Email != null && u.SID.Equals( deletedDocument.Reviewer1Id ) && sp.Guid.Equals( ServerProjectGuid )
												select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer1 ), DocumentName = deletedDocument.Name };

					var userInfoReviewer2List = from u in dtx.Users
												from sp in dtx.ServerProjects
												where u.Email != null && u.SID.Equals( deletedDocument.Reviewer2Id ) && sp.Guid.Equals( ServerProjectGuid )
												select new { u.Email, u.FullName, u.SID, u.UserName, sp.Name, Role = NotificationUtils.GetRoleTypeString( RoleTypes.Reviewer2 ), DocumentName = deletedDocument.Name };

					// Reused across this document's recipients for the same reason as the
					// assigned-to message above.
					UserTakenFromMessage userTakenFromMessage = ( UserTakenFromMessage )messageFactory.CreateMessage( MessageTypes.UserTakenFrom );

					// The same Union rule applies, so a user holding several roles on the document
					// gets one mail per role.
					foreach( var userInfo in ( ( userInfoToList.ToList() ).Union( userInfoReviewer1List.ToList() ).Union( userInfoReviewer2List.ToList() ) ) )
					{
						Guid emailGuid;
						userTakenFromMessage.FullUserName = userInfo.FullName;
						userTakenFromMessage.LoginName = userInfo.UserName;
						userTakenFromMessage.ServerUrl = ServerConfig.Instance.ClientConnectAddressApplied;
						userTakenFromMessage.ProjectName = userInfo.Name;
						// For a taken-from mail the removed role is the previous role and the
						// current role is the empty-role placeholder.
						userTakenFromMessage.PreviousRole = userInfo.Role;
						userTakenFromMessage.Role = NoRole;
						userTakenFromMessage.DocumentName = userInfo.DocumentName;

						// Users with a null or empty address are skipped and get no message row.
						if( !string.IsNullOrEmpty( userInfo.Email ) )
						{
							emailGuid = Guid.NewGuid();

							// The recipient's role is the role being taken away, copied from the
							// message object at this point.
							EMailMessage eMailMessage = new EMailMessage()
							{
								Guid = emailGuid,
								MessageType = ( byte )MessageTypes.UserTakenFrom,
								ServerProjectGuid = ServerProjectGuid,
								MessageXML = userTakenFromMessage.GetXmlFromObject(),
								EMailRecipients =
								new EntitySet<EMailRecipient>()
								{
									new EMailRecipient()
									{
										Guid = Guid.NewGuid(),
										EMailGuid = emailGuid,
										IsCC = false,
										RecipientRole = userTakenFromMessage.PreviousRole,
										UserGuid = userInfo.SID
									}
								},
								EMailQueues = new EntitySet<EMailQueue>()
								{
									new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
								}
							};

							// The CC list uses the same project manager lookup as the assignment
							// mails.
							if( notificationSetting.KeepPMOnCC )
							{
								eMailMessage.EMailRecipients.AddRange
								(
									dtx.ServerProjects.Where( x => x.Guid.Equals( this.ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).
										Select( x => new EMailRecipient()
										{
											Guid = Guid.NewGuid(),
											EMailGuid = emailGuid,
											IsCC = true,
											RecipientRole = pmRes,
											UserGuid = x.UserSID
										} )
								);
							}

							dtx.EMailMessages.InsertOnSubmit( eMailMessage );
						}
					}
				}

				// Each updated document can trigger up to three blocks in order: removals, fresh
				// assignments and user swaps.
				foreach( var updatedDocument in UpdateList )
				{
					// The stored row supplies the old assignments, so Start must run before the
					// document changes are saved; otherwise old and new ids match and every update
					// is skipped. First throws if the document row is missing.
					var oldDocument = dtx.Documents.Where( d => d.DocumentGuid.Equals( updatedDocument.DocumentGuid ) ).First();

					// The document is skipped only when the new translator, first reviewer and
					// second reviewer ids each equal their stored counterparts.
					if( ( updatedDocument.TranslatorId.Equals( oldDocument.TranslatorID ) )
							&& ( updatedDocument.Reviewer1Id.Equals( oldDocument.Reviewer1ID ) )
							&& ( updatedDocument.Reviewer2Id.Equals( oldDocument.Reviewer2ID ) ) )
						continue;

					// notification about deassignment when user was taken away from task
					if( !( updatedDocument.TranslatorId != null && updatedDocument.Reviewer1Id != null
							&& updatedDocument.Reviewer2Id != null ) )
					{

						// This block runs only when at least one of the new role ids is null, that
						// is, a role may have been cleared.
						UserTakenFromMessage userTakenFromMessage = ( UserTakenFromMessage )messageFactory.CreateMessage( MessageTypes.UserTakenFrom );

						// Selects users whose old id sits in a role that is null in the update;
						// for example, old translator A becoming null selects A.
						var userInfoList = ( from u in dtx.Users
											 where ( u.SID.Equals( oldDocument.TranslatorID ) && updatedDocument.TranslatorId == null )
											 || ( u.SID.Equals( oldDocument.Reviewer1ID ) && updatedDocument.Reviewer1Id == null )
											 || ( u.SID.Equals( oldDocument.Reviewer2ID ) && updatedDocument.Reviewer2Id == null )
											 select new { u.SID, u.FullName, u.UserName, u.Email } );

						// This query is not combined with others, so a user cleared from two roles
						// matches once and gets one mail.
						foreach( var userInfo in userInfoList )
						{
							Guid emailGuid;
							userTakenFromMessage.FullUserName = userInfo.FullName;
							userTakenFromMessage.LoginName = userInfo.UserName;
							userTakenFromMessage.ServerUrl = this._serverURL;
							userTakenFromMessage.ProjectName = oldDocument.ServerProject.Name;
							// The previous role is looked up from the user's SID against the
							// stored document rather than taken from the query.
							userTakenFromMessage.PreviousRole = NotificationUtils.GetRoleTypeString( userInfo.SID, oldDocument );
							userTakenFromMessage.Role = NoRole;
							userTakenFromMessage.DocumentName = oldDocument.Name;

							// This query has no address filter, so this check alone skips users
							// without an e-mail.
							if( !string.IsNullOrEmpty( userInfo.Email ) )
							{
								emailGuid = Guid.NewGuid();
								EMailMessage eMailMessage =
									new EMailMessage()
									{
										Guid = emailGuid,
										MessageType = ( byte )MessageTypes.UserTakenFrom,
										ServerProjectGuid = ServerProjectGuid,
										MessageXML = userTakenFromMessage.GetXmlFromObject(),
										EMailRecipients =
										new EntitySet<EMailRecipient>()
										{
											new EMailRecipient()
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid,
												IsCC = false,
												RecipientRole = userTakenFromMessage.PreviousRole,
												UserGuid = userInfo.SID
											}
										},
										EMailQueues = new EntitySet<EMailQueue>()
										{
											new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
										}
									};

								// Managers are copied on removal mails under the same setting.
								if( notificationSetting.KeepPMOnCC )
								{
									eMailMessage.EMailRecipients.AddRange
									(
										dtx.ServerProjects.Where( x => x.Guid.Equals( this.ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).
											Select( x => new EMailRecipient()
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid,
												IsCC = true,
												RecipientRole = pmRes,
												UserGuid = x.UserSID
											} )
									);
								}

								dtx.EMailMessages.InsertOnSubmit( eMailMessage );
							}
						}
					}

					// notification about assignment when user was assigned
					if( !( oldDocument.TranslatorID != null && oldDocument.Reviewer1ID != null
							   && oldDocument.Reviewer2ID != null ) )
					{
						// The mirror case: runs only when at least one stored role id is null,
						// that is, a role may have been filled.
						UserAssignedToMessage userAssignedToMessage = ( UserAssignedToMessage )messageFactory.CreateMessage( MessageTypes.UserAssignedTo );

						// Selects users placed into a slot that was empty before; a role that
						// changes from one user to another is handled by the swap query below.
						var userInfoList = ( from u in dtx.Users
											 where ( u.SID.Equals( updatedDocument.TranslatorId ) && oldDocument.TranslatorID == null )
											 || ( u.SID.Equals( updatedDocument.Reviewer1Id ) && oldDocument.Reviewer1ID == null )
											 || ( u.SID.Equals( updatedDocument.Reviewer2Id ) && oldDocument.Reviewer2ID == null )
											 select new { u.SID, u.FullName, u.UserName, u.Email } );

						foreach( var userInfo in userInfoList )
						{
							Guid emailGuid;
							userAssignedToMessage.FullUserName = userInfo.FullName;
							userAssignedToMessage.LoginName = userInfo.UserName;
							userAssignedToMessage.ServerUrl = this._serverURL;
							userAssignedToMessage.ProjectName = oldDocument.ServerProject.Name;
							// Role and deadline are both looked up from the user's SID against the
							// updated document.
							userAssignedToMessage.Role = NotificationUtils.GetRoleTypeString( userInfo.SID, updatedDocument );
							userAssignedToMessage.PreviousRole = NoRole;
							userAssignedToMessage.DocumentName = oldDocument.Name;
							// ToString is applied to whatever GetCorrespondingDeadLine returns,
							// with no empty-string fallback unlike the new-document path.
							userAssignedToMessage.Deadline = NotificationUtils.GetCorrespondingDeadLine( userInfo.SID, updatedDocument ).ToString();

							if( !string.IsNullOrEmpty( userInfo.Email ) )
							{
								emailGuid = Guid.NewGuid();
								EMailRecipient recipient = new EMailRecipient()
								{
									Guid = Guid.NewGuid(),
									EMailGuid = emailGuid,
									IsCC = false,
									RecipientRole = userAssignedToMessage.Role,
									UserGuid = userInfo.SID
								};
								EntitySet<EMailRecipient> recipients = new EntitySet<EMailRecipient>() { recipient };

								// Same attachment rule as for new documents: only if enabled and
								// no attachment was sent to this user for the project before.
								bool isAttachmentNeeded = notificationSetting.AttachDistributionFile
									&&
									!NotificationUtils.HasAttachmentSent( dtx, recipient.UserGuid, ServerProjectGuid );

								EMailMessage eMailMessage =
									new EMailMessage()
									{
										Guid = emailGuid,
										MessageXML = userAssignedToMessage.GetXmlFromObject(),
										MessageType = ( byte )MessageTypes.UserAssignedTo,
										ServerProjectGuid = ServerProjectGuid,
										EMailRecipients = recipients,
										EMailQueues = new EntitySet<EMailQueue>()
										{
											new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
										},
										EMailAttachments =
										isAttachmentNeeded ?
										new EntitySet<EMailAttachment>()
										{
											new EMailAttachment()
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid,
												Attachment = SerializationHelper.SerializeXMLToMemory( new ProjectFile( ServerProjectGuid,
													this._serverURL, userAssignedToMessage.LoginName ) ).ToArray()
											}
										}
										: null
									};

								if( notificationSetting.KeepPMOnCC )
								{
									eMailMessage.EMailRecipients.AddRange
									(
										dtx.ServerProjects.Where( x => x.Guid.Equals( this.ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).
											Select( x => new EMailRecipient()
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid,
												IsCC = true,
												RecipientRole = pmRes,
												UserGuid = x.UserSID
											} )
									);
								}
								// Staged with the other inserts and saved by the single
								// SubmitChanges.
								dtx.EMailMessages.InsertOnSubmit( eMailMessage );
							}
						}
					}

					// notification about user exchange
					var userInfoUsersList = from oldUsr in dtx.Users
											from newUsr in dtx.Users
											where
											( !updatedDocument.TranslatorId.Equals( oldDocument.TranslatorID ) && oldUsr.SID.Equals( oldDocument.TranslatorID )
											  && newUsr.SID.Equals( updatedDocument.TranslatorId ) ) ||
											( !updatedDocument.Reviewer1Id.Equals( oldDocument.Reviewer1ID ) && oldUsr.SID.Equals( oldDocument.Reviewer1ID )
											  && newUsr.SID.Equals( updatedDocument.Reviewer1Id ) ) ||
											( !updatedDocument.Reviewer2Id.Equals( oldDocument.Reviewer2ID ) && oldUsr.SID.Equals( oldDocument.Reviewer2ID )
											  && newUsr.SID.Equals( updatedDocument.Reviewer2Id ) )
											select new
											{
												// The query crosses Users with itself and keeps an
												// old/new pair for each role whose id changed and
												// where both ids match a user; each pair gets a
												// taken-from mail and an assigned-to mail.
												PreviousEmail = oldUsr.Email,
												PreviousFullName = oldUsr.FullName,
												PreviousLoginName = oldUsr.UserName,
												PreviousUserGuid = oldUsr.SID,
												NewEmail = newUsr.Email,
												NewFullName = newUsr.FullName,
												NewLoginName = newUsr.UserName,
												NewUserGuid = newUsr.SID,
												ProjectName = oldDocument.ServerProject.Name,
												OldUserPreviousRole = NotificationUtils.GetRoleTypeString( oldUsr.SID, oldDocument ),
												OldUserRole = NotificationUtils.GetRoleTypeString( oldUsr.SID, updatedDocument ),
												NewUserRole = NotificationUtils.GetRoleTypeString( newUsr.SID, updatedDocument ),
												NewUserPrevious = NotificationUtils.GetRoleTypeString( newUsr.SID, oldDocument ),
												DocumentName = updatedDocument.Name
											};

							// Rows appear only for roles where both an old user and a new user row
							// match, so cleared or freshly filled slots are not repeated here.
							foreach( var userInfoUsers in userInfoUsersList )
							{
									// Fresh message objects are created for every pair, so nothing
									// carries over between swaps.
									UserTakenFromMessage userTakenFromMessage = ( UserTakenFromMessage )messageFactory.CreateMessage( MessageTypes.UserTakenFrom );
									userTakenFromMessage.FullUserName = userInfoUsers.PreviousFullName;
									userTakenFromMessage.LoginName = userInfoUsers.PreviousLoginName;
									userTakenFromMessage.ServerUrl = this._serverURL;
									userTakenFromMessage.ProjectName = oldDocument.ServerProject.Name;
									// The old user's role on the stored document becomes the
									// previous role.
									userTakenFromMessage.PreviousRole = userInfoUsers.OldUserPreviousRole;
									// Role is the old user's role on the updated document, which
									// can be another role they still hold.
									userTakenFromMessage.Role = userInfoUsers.OldUserRole;
									userTakenFromMessage.DocumentName = userInfoUsers.DocumentName;

									// The taken-from mail goes to the previous user only if they
									// have an address; the assigned-to mail below is decided on
									// its own.
									if( !string.IsNullOrEmpty( userInfoUsers.PreviousEmail ) )
									{
										Guid emailGuid = Guid.NewGuid();
										EMailMessage eMailMessage =
											new EMailMessage()
											{
												Guid = emailGuid,
												MessageXML = userTakenFromMessage.GetXmlFromObject(),
												MessageType = ( byte )MessageTypes.UserTakenFrom,
												ServerProjectGuid = ServerProjectGuid,
												EMailRecipients =
												new EntitySet<EMailRecipient>()
												{
													new EMailRecipient()
													{
														Guid = Guid.NewGuid(),
														EMailGuid = emailGuid,
														IsCC = false,
														RecipientRole = userTakenFromMessage.PreviousRole,
														UserGuid = userInfoUsers.PreviousUserGuid
													}
												},
												EMailQueues = new EntitySet<EMailQueue>()
												{
													new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
												}
											};

										if( notificationSetting.KeepPMOnCC )
										{
											eMailMessage.EMailRecipients.AddRange
											(
												dtx.ServerProjects.Where( x => x.Guid.Equals( this.ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).
													Select( x => new EMailRecipient()
													{
														Guid = Guid.NewGuid(),
														EMailGuid = emailGuid,
														IsCC = true,
														RecipientRole = pmRes,
														UserGuid = x.UserSID
													} )
											);
										}
										dtx.EMailMessages.InsertOnSubmit( eMailMessage );
									}

									// The new user's assigned-to mail; no Deadline is set on this
									// message.
									UserAssignedToMessage userAssignedToMessage = ( UserAssignedToMessage )messageFactory.CreateMessage( MessageTypes.UserAssignedTo );
									userAssignedToMessage.FullUserName = userInfoUsers.NewFullName;
									userAssignedToMessage.LoginName = userInfoUsers.NewLoginName;
									userAssignedToMessage.ServerUrl = this._serverURL;
									userAssignedToMessage.ProjectName = userInfoUsers.ProjectName;
									// The new user's role on the stored document is shown as the
									// previous role.
									userAssignedToMessage.PreviousRole = userInfoUsers.NewUserPrevious;
									userAssignedToMessage.Role = userInfoUsers.NewUserRole;
									userAssignedToMessage.DocumentName = userInfoUsers.DocumentName;

									// Checks the new user's address; the attachment rule below is
									// the same as for other assignments.
									if( !string.IsNullOrEmpty( userInfoUsers.NewEmail ) )
									{
										Guid emailGuid = Guid.NewGuid();
										EMailRecipient recipient = new EMailRecipient()
										{
											Guid = Guid.NewGuid(),
											EMailGuid = emailGuid,
											IsCC = false,
											RecipientRole = userAssignedToMessage.Role,
											UserGuid = userInfoUsers.NewUserGuid
										};
										EntitySet<EMailRecipient> recipients = new EntitySet<EMailRecipient>() { recipient };

										// The user's Guid comes from the recipient built just
										// above, so the sent-attachment check targets the new
										// user.
										bool isAttachmentNeeded = notificationSetting.AttachDistributionFile
											&&
											!NotificationUtils.HasAttachmentSent( dtx, recipient.UserGuid, ServerProjectGuid );

										EMailMessage eMailMessage =
											new EMailMessage()
											{
												Guid = emailGuid,
												MessageXML = userAssignedToMessage.GetXmlFromObject(),
												MessageType = ( byte )MessageTypes.UserAssignedTo,
												ServerProjectGuid = ServerProjectGuid,
												EMailRecipients = recipients,
												EMailQueues = new EntitySet<EMailQueue>()
												{
													new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
												},
												EMailAttachments =
												isAttachmentNeeded ?
												new EntitySet<EMailAttachment>()
												{
													new EMailAttachment()
													{
														Guid = Guid.NewGuid(),
														EMailGuid = emailGuid,
														Attachment = SerializationHelper.SerializeXMLToMemory( new ProjectFile( ServerProjectGuid,
															this._serverURL, userAssignedToMessage.LoginName ) ).ToArray()
													}
												}
												: null
											};

										if( notificationSetting.KeepPMOnCC )
										{
											eMailMessage.EMailRecipients.AddRange
											(
												dtx.ServerProjects.Where( x => x.Guid.Equals( this.ServerProjectGuid ) ).First().ServerProjectUsers.Where( x => x.ProjectRoles == ( int )ProjectRoleTypes.ProjectManager ).
													Select( x => new EMailRecipient()
													{
														Guid = Guid.NewGuid(),
														EMailGuid = emailGuid,
														IsCC = true,
														RecipientRole = pmRes,
														UserGuid = x.UserSID
													} )
											);
										}
										// The last insert of the swap path; all staged messages
										// are now waiting for the submit.
										dtx.EMailMessages.InsertOnSubmit( eMailMessage );
									}
							}
				}

				// Saves every staged message together with its recipients, queue rows and
				// attachments.
				dtx.SubmitChanges();
			}

			// Runs after the context is disposed and only if Start did not return early, so a send
			// is requested only after this run's mails are saved.
			NotificationUtils.RequestSendMessage( null );
		}

		#endregion
	}
}
