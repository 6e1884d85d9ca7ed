/*
 * Queues a workflow-change email for the document participant who takes over at a new workflow
 * status. Start filters the call through a chain of early returns: status range, document
 * existence, distributed project, project notification settings, an actual status change and an
 * assigned user. It then builds a message for that user from a joined user/document query, inserts
 * an EMailMessage with its recipients and queue entry, and commits them in one SubmitChanges. It
 * asks NotificationUtils to send only after the data context has been disposed.
 */
using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.EMailNotification
{
	/// <summary>
	/// Instances carry the target document and status from the constructor to a single Start call
	/// and hold no other state.
	/// </summary>
	public class WorkflowStatusChanged : INotificationFunction
	{
		private Guid DocumentGuid { get; set; }
		private byte NewWorkflowStatus { get; set; }

		public WorkflowStatusChanged(Guid documentGuid, byte newWorkflowStatus)
		{
			DocumentGuid = documentGuid;
			NewWorkflowStatus = newWorkflowStatus;
		}

		#region INotificationFunction Members

		/// <summary>
		/// Any early return skips both the database submit and the send request.
		/// </summary>
		public void Start()
		{
			// no invite mails for these
			if (NewWorkflowStatus < (byte) WorkFlowStatusType.Translator ||
			    (NewWorkflowStatus > (byte) WorkFlowStatusType.Reviewer2Completed)) return;

			// Every query and insert below runs on this one context, so nothing reaches the
			// database until SubmitChanges.
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
			{
				// any matches?
				IQueryable<Document> query = dtx.Documents.Where(x => x.DocumentGuid.Equals(DocumentGuid));
				if (!query.Any()) return;
				Document doc = query.First();

				// given project is not dist?
				if (!doc.ServerProject.IsDistributed) return;

				// Settings not specifying notify on these statuses?
				NotificationSettings notificationSettings =
					NotificationUtils.GetNotificationSettings(doc.ServerProject.Guid);
				// This single setting gates the whole notification, and the same settings object
				// later decides CC handling.
				if (!notificationSettings.NotifyNextParticipantWhenDelivered) return;

				RentaZoResourceManager resMgr = RentaZoResourceManager.Instance;
				// Fetched once before the loop and used as the role label for every project
				// manager CC recipient.
				string pmRes = resMgr.GetNotificationString("RecipientRole.ProjectManager");

				// The stored status is only compared here, never updated.
				byte docWorkflowStatus = doc.WorkFlowStatus;
				// no participance when status does not change...
				if (docWorkflowStatus == NewWorkflowStatus) return;

				// The first matching pair wins, so any in-range status other than the translator
				// and reviewer 1 pairs falls through to the reviewer 2 user.
				Guid? newUserId = ((NewWorkflowStatus == (byte) WorkFlowStatusType.Translator) ||
				                   (NewWorkflowStatus == (byte) WorkFlowStatusType.TranslatorCompleted))
					? doc.TranslatorID
					: ((NewWorkflowStatus == (byte) WorkFlowStatusType.Reviewer1) ||
					   (NewWorkflowStatus == (byte) WorkFlowStatusType.Reviewer1Completed))
						? doc.Reviewer1ID
						: doc.Reviewer2ID;

				// no participance for this user...
				if (!newUserId.HasValue) return;

				NotificationMessageFactory factory = new NotificationMessageFactory();

				// see which emails can be sent...
				var emails = from u in dtx.Users
				             from d in dtx.Documents
				             where d.DocumentGuid.Equals(DocumentGuid)
				                   && u.SID.Equals(newUserId)
				             select
					             new
						             {
							             // For RoleType and DeadLine the translator checks come
							             // first, so a user holding two roles gets the translator
							             // role; the deadline cascade also moves on when a role
							             // matches but its deadline is null, ending in an empty
							             // string.
							             FullName = u.FullName,
							             UserName = u.UserName,
							             Email = u.Email,
							             UserGuid = u.SID, // should be equal to newUserId
							             DocumentName = d.Name,
							             ProjectName = d.ServerProject.Name,
							             ServerGuid = d.ServerProject.Guid,
							             RoleType = u.SID.Equals(d.TranslatorID)
							                        	? RoleTypes.Translator
							                        	: (u.SID.Equals(d.Reviewer1ID)
							                        	   	? RoleTypes.Reviewer1
							                        	   	: (u.SID.Equals(d.Reviewer2ID)
							                        	   	   	? RoleTypes.Reviewer2
							                        	   	   	: RoleTypes.Unknown)),
							             DeadLine = (u.SID.Equals(d.TranslatorID) && (d.TranslatorDeadline != null))
							                        	? d.TranslatorDeadline.ToString()
							                        	: ((u.SID.Equals(d.Reviewer1ID) && (d.Reviewer1Deadline != null))
							                        	   	? d.Reviewer1Deadline.ToString()
							                        	   	: ((u.SID.Equals(d.Reviewer2ID) && (d.Reviewer2Deadline != null))
							                        	   	   	? d.Reviewer2Deadline.ToString()
							                        	   	   	: string.Empty)),
						             };

				foreach (var email in emails) // there should be exactly one
				{
					WorkflowStatusChangedMessage message =
						(WorkflowStatusChangedMessage) factory.CreateMessage(MessageTypes.WorkflowStatusChanged);

					message.Deadline = email.DeadLine;
					message.DocumentName = email.DocumentName;
					message.FullUserName = email.FullName;
					message.LoginName = email.UserName;
					message.ProjectName = email.ProjectName;
					message.Role = NotificationUtils.GetRoleTypeString(email.RoleType);
					message.ServerUrl = RentaZo.Networking.Common.ServerConfig.ServerConfig.Instance.ClientConnectAddressApplied;

					// Users without an address get no message, yet the loop still leads to a
					// submit and a send request.
					if (!string.IsNullOrEmpty(email.Email))
					{
						// The same Guid is written into the recipient and queue rows, which is how
						// they point back to this message.
						Guid emailGuid = Guid.NewGuid();
						EMailMessage msg = new EMailMessage
							{
								Guid = emailGuid,
								MessageType = (byte) MessageTypes.WorkflowStatusChanged,
								MessageXML = message.GetXmlFromObject(),
								ServerProjectGuid = email.ServerGuid,
								EMailRecipients = new System.Data.Linq.EntitySet<EMailRecipient>
									{
										new EMailRecipient
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid,
												IsCC = false,
												RecipientRole = NotificationUtils.GetRoleTypeString(email.RoleType),
												UserGuid = email.UserGuid,
											}
									},
								EMailQueues = new System.Data.Linq.EntitySet<EMailQueue>
									{
										new EMailQueue
											{
												Guid = Guid.NewGuid(),
												EMailGuid = emailGuid
											}
									}
							};

						// Each project user whose ProjectRoles equals the project manager value
						// becomes a CC recipient.
						if (notificationSettings.KeepPMOnCC)
						{
							msg.EMailRecipients.AddRange(
								from sPU in dtx.ServerProjects.Where(x => x.Guid.Equals(email.ServerGuid)).First().ServerProjectUsers
								where sPU.ProjectRoles == (int) ProjectRoleTypes.ProjectManager
								select new EMailRecipient
									{
										Guid = Guid.NewGuid(),
										EMailGuid = emailGuid,
										IsCC = true,
										RecipientRole = pmRes,
										UserGuid = sPU.UserSID
									});
						}

						dtx.EMailMessages.InsertOnSubmit(msg);
					}
				}

				// Message, recipient and queue rows inserted above are committed together here.
				dtx.SubmitChanges();
			}

			// Runs after the using block, so the new rows are already committed when sending is
			// requested.
			NotificationUtils.RequestSendMessage(null);
		}

		#endregion
	}
}
