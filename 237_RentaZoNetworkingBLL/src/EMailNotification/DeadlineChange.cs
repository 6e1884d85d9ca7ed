using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.EMailNotification
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, ServerProjectModificationJob, which starts it beside AssignmentChange
	/// with the project's tracked document changes, and from its message, DeadlineChangeMessage.) Queues a deadline change notice for
	/// each participant who keeps a role in an updated document whose deadline in that role changed, as AssignmentChange queues its
	/// notices: only for distributed projects whose participants are told of assignments, the project managers copied when the
	/// settings ask so; all rows submitted together at the end.
	/// </summary>
	public class DeadlineChange : INotificationFunction
	{
		private readonly IEnumerable<Common.ServerProject.ServerProjectTranslationDocInfo> updateList;
		private readonly Guid serverProjectGuid;

		public DeadlineChange(ChangeTrackinList<Common.ServerProject.ServerProjectTranslationDocInfo> items, Guid serverProjectGuid)
		{
			this.updateList = items.UpdateList;
			this.serverProjectGuid = serverProjectGuid;
		}

		public void Start()
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
			{
				RentaZo.Networking.DAL.ServerProject project = dtx.ServerProjects.Where(x => x.Guid.Equals(serverProjectGuid)).First();
				if (!project.IsDistributed)
					return;

				NotificationSettings notificationSetting = NotificationUtils.GetNotificationSettings(serverProjectGuid);
				if (!notificationSetting.NotifyParticipantsWhenAssign || !notificationSetting.MessageIsEnabled(RentaZo.Common.NotificationMessageTypes.DeadlineChanged))
					return;

				NotificationMessageFactory messageFactory = new NotificationMessageFactory();
				string pmRes = RentaZoResourceManager.Instance.GetNotificationString("RecipientRole.ProjectManager");

				foreach (var updatedDocument in updateList)
				{
					Document oldDocument = dtx.Documents.Where(d => d.DocumentGuid.Equals(updatedDocument.DocumentGuid)).FirstOrDefault();
					if (oldDocument == null)
						continue;

					var changes = new[]
					{
						new { UserId = updatedDocument.TranslatorId, OldUserId = oldDocument.TranslatorID, Deadline = updatedDocument.TranslatorDeadline, OldDeadline = oldDocument.TranslatorDeadline, Role = RoleTypes.Translator },
						new { UserId = updatedDocument.Reviewer1Id, OldUserId = oldDocument.Reviewer1ID, Deadline = updatedDocument.Reviewer1Deadline, OldDeadline = oldDocument.Reviewer1Deadline, Role = RoleTypes.Reviewer1 },
						new { UserId = updatedDocument.Reviewer2Id, OldUserId = oldDocument.Reviewer2ID, Deadline = updatedDocument.Reviewer2Deadline, OldDeadline = oldDocument.Reviewer2Deadline, Role = RoleTypes.Reviewer2 }
					};

					// Only a user who keeps the role is told of its new deadline; a new assignee gets AssignmentChange's notice.
					foreach (var change in changes.Where(c => c.UserId != null && c.UserId == c.OldUserId && c.Deadline != c.OldDeadline))
					{
						User user = dtx.Users.Where(u => u.SID.Equals(change.UserId.Value)).FirstOrDefault();
						if (user == null || string.IsNullOrEmpty(user.Email))
							continue;

						DeadlineChangeMessage message = (DeadlineChangeMessage)messageFactory.CreateMessage(MessageTypes.DeadlineChanged);
						message.FullUserName = user.FullName;
						message.LoginName = user.UserName;
						message.ServerUrl = ServerConfig.Instance.ClientConnectAddressApplied;
						message.ProjectName = project.Name;
						message.DocumentName = oldDocument.Name;
						message.Role = NotificationUtils.GetRoleTypeString(change.Role);
						message.Deadline = change.Deadline == null ? "" : change.Deadline.ToString();
						message.PreviousDeadline = change.OldDeadline == null ? "" : change.OldDeadline.ToString();

						Guid emailGuid = Guid.NewGuid();
						EMailMessage eMailMessage = new EMailMessage()
						{
							Guid = emailGuid,
							MessageType = (byte)MessageTypes.DeadlineChanged,
							ServerProjectGuid = serverProjectGuid,
							MessageXML = message.GetXmlFromObject(),
							EMailRecipients = new EntitySet<EMailRecipient>()
							{
								new EMailRecipient() { Guid = Guid.NewGuid(), EMailGuid = emailGuid, IsCC = false, RecipientRole = message.Role, UserGuid = user.SID }
							},
							EMailQueues = new EntitySet<EMailQueue>()
							{
								new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid }
							}
						};

						if (notificationSetting.KeepPMOnCC)
						{
							eMailMessage.EMailRecipients.AddRange(project.ServerProjectUsers.Where(x => x.ProjectRoles == (int)ProjectRoleTypes.ProjectManager)
								.Select(x => new EMailRecipient() { Guid = Guid.NewGuid(), EMailGuid = emailGuid, IsCC = true, RecipientRole = pmRes, UserGuid = x.UserSID }));
						}

						dtx.EMailMessages.InsertOnSubmit(eMailMessage);
					}
				}

				dtx.SubmitChanges();
			}

			NotificationUtils.RequestSendMessage(null);
		}
	}
}
