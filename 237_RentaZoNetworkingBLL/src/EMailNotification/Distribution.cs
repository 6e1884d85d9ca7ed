using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Networking.BLL.EMailNotification;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject.ProjectFile;
using RentaZo.Networking.DAL;

namespace RentaZo.Generic
{
	/// <summary>
	/// In no part of the first commit: written from its callers (ServerProjectDistributeProjectJob, ServerProjectManager),
	/// after the assignment-change notification beside them. Distributes a server project: each translator and reviewer of
	/// its documents gets a distribution e-mail for each document and role (with the role's deadline, the project file
	/// attached when the project's settings ask for it and none went to the user yet), the project is marked distributed
	/// and the queue is handed to the mail sender. A participant without an e-mail address gets none; Errors tells so.
	/// </summary>
	public class Distribution
	{
		private readonly Guid serverProjectGuid;
		private readonly string serverUrl;

		public Distribution(Guid serverProjectGuid, string serverUrl)
		{
			this.serverProjectGuid = serverProjectGuid;
			this.serverUrl = serverUrl;
			Errors = new ServerProjectDistributeProjectJobResult();
		}

		/// <summary>The e-mail sending errors of the last Start (NoError when every participant got one).</summary>
		public ServerProjectDistributeProjectJobResult Errors { get; private set; }

		public void Start()
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
			{
				ServerProject project = dtx.ServerProjects.Where(x => x.Guid.Equals(serverProjectGuid)).First();
				NotificationSettings notificationSetting = NotificationUtils.GetNotificationSettings(serverProjectGuid);
				var documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid).ToList();
				var message = (DistributionMessage)new NotificationMessageFactory().CreateMessage(MessageTypes.Distribution);
				var attached = new HashSet<Guid>();

				foreach (Document document in documents)
				{
					var assignments = new[]
					{
						new { Id = document.TranslatorID, Role = RoleTypes.Translator, Deadline = document.TranslatorDeadline },
						new { Id = document.Reviewer1ID, Role = RoleTypes.Reviewer1, Deadline = document.Reviewer1Deadline },
						new { Id = document.Reviewer2ID, Role = RoleTypes.Reviewer2, Deadline = document.Reviewer2Deadline },
					};
					foreach (var assignment in assignments.Where(a => a.Id != null))
					{
						User user = dtx.Users.Where(u => u.SID.Equals(assignment.Id.Value)).FirstOrDefault();
						if (user == null)
							continue;
						if (string.IsNullOrEmpty(user.Email))
						{
							Errors.EmailSendingErrors |= EmailSendingError.EmailHasNotSent;
							continue;
						}

						message.FullUserName = user.FullName;
						message.LoginName = user.UserName;
						message.ServerUrl = serverUrl;
						message.ProjectName = project.Name;
						message.DocumentName = document.Name;
						message.Role = NotificationUtils.GetRoleTypeString(assignment.Role);
						message.Deadline = assignment.Deadline == null ? "" : assignment.Deadline.ToString();

						Guid emailGuid = Guid.NewGuid();
						bool isAttachmentNeeded = notificationSetting.AttachDistributionFile
							&& !attached.Contains(user.SID)
							&& !NotificationUtils.HasAttachmentSent(dtx, user.SID, serverProjectGuid);
						EMailMessage eMailMessage = new EMailMessage()
						{
							Guid = emailGuid,
							MessageType = (byte)MessageTypes.Distribution,
							MessageXML = message.GetXmlFromObject(),
							ServerProjectGuid = serverProjectGuid,
							EMailRecipients = new EntitySet<EMailRecipient>()
							{
								new EMailRecipient() { Guid = Guid.NewGuid(), EMailGuid = emailGuid, IsCC = false, RecipientRole = message.Role, UserGuid = user.SID }
							},
							EMailQueues = new EntitySet<EMailQueue>() { new EMailQueue() { Guid = Guid.NewGuid(), EMailGuid = emailGuid } },
						};
						if (isAttachmentNeeded)
						{
							attached.Add(user.SID);
							eMailMessage.EMailAttachments = new EntitySet<EMailAttachment>()
							{
								new EMailAttachment()
								{
									Guid = Guid.NewGuid(),
									EMailGuid = emailGuid,
									Attachment = SerializationHelper.SerializeXMLToMemory(new ProjectFile(serverProjectGuid, serverUrl, user.UserName)).ToArray()
								}
							};
						}
						dtx.EMailMessages.InsertOnSubmit(eMailMessage);
					}
				}

				project.IsDistributed = true;
				dtx.SubmitChanges();
			}

			NotificationUtils.RequestSendMessage(null);
		}
	}
}
