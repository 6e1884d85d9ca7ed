/*
 * Queues an email telling a document's translator that the first reviewer has delivered feedback,
 * but only for distributed server projects whose notification settings ask for it. The constructor
 * keeps the document, the server URL and the project's name and guid. Start reloads the project in
 * one tracked data context and checks the project and settings. It then builds a
 * ReviewerFeedbackMessage from the translator's user record and inserts an EMailMessage with its
 * recipients, one queue entry and, optionally, a project file attachment. After the context is
 * submitted and disposed, RequestSendMessage asks for the queued mail to be sent.
 */
using System;
using System.Linq;
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.EMailNotification;


namespace RentaZo.Networking.BLL.EMailNotification
{
	public class ReviewerFeedback : INotificationFunction
	{
		/// <summary>
		/// The server url.
		/// </summary>
		readonly string _serverURL;

		/// <summary>
		/// The name of the server project.
		/// </summary>
		readonly string _projectName;

		/// <summary>
		/// The guid of the server project.
		/// </summary>
		readonly Guid _serverProjectGuid;


		/// <summary>
		/// Gets or sets the current document.
		/// </summary>
        Networking.DAL.Document CurrentDocument { get; set; }


		/// <summary>
		/// Initializes a new instance of the <see cref="ReviewerFeedback"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="serverURL">The server URL.</param>
		/// <param name="serverProject">The server project.</param>
		public ReviewerFeedback(Networking.DAL.Document document, string serverURL, Networking.DAL.ServerProject serverProject)
		{
			// Only the project's name and guid are kept from the passed entity; Start looks the
			// project up again by guid inside its own context.
			CurrentDocument = document;
			_serverURL = serverURL;
			_projectName = serverProject.Name;
			_serverProjectGuid = serverProject.Guid;
		}

		/// <summary>
		/// Starts the notification process.
		/// </summary>
		public void Start()
		{
			// All reads and the final insert share this context, so the single SubmitChanges below
			// writes the message, recipients, queue entry and attachment together.
			using (var dtx = DAL.RentaZoServerDtx.CreateTracked())
			{
				// First throws InvalidOperationException when no project has this guid, so an
				// unknown guid ends Start with an exception rather than a return.
				var serverProject = dtx.ServerProjects.Where(x => x.Guid.Equals(_serverProjectGuid)).First();
				// Returning inside the using leaves the context without changes and also skips the
				// RequestSendMessage call after it; the two checks below behave the same way.
				if (!serverProject.IsDistributed)
				{
					return;
				}

				var notificationSettings = NotificationUtils.GetNotificationSettings(_serverProjectGuid);
				if (!notificationSettings.NotifyTranslatorWhenR1Delivers) return;

				if (CurrentDocument.Reviewer1ID == null) return;

				var factory = new NotificationMessageFactory();

				var resManager = RentaZoResourceManager.Instance;
				var emptyRole = resManager.GetNotificationString("Message.General.EmptyRole");
				var subject = resManager.GetNotificationString("Message.ReviewerFeedback.Subject");
				var pmRes = resManager.GetNotificationString("RecipientRole.ProjectManager");

				// Users with a null Email are filtered out in the query, so if no user with the
				// translator's SID has an email, First below throws InvalidOperationException.
				var translatorsQuery = from u in dtx.Users
									   where u.SID.Equals(CurrentDocument.TranslatorID) && u.Email != null
									   select new { u.SID, u.Email, u.FullName, u.UserName };

				var translatorInfo = (from translator in translatorsQuery
									  select translator).First();

				// The factory result is cast directly, so the type created for
				// FeedbackToTranslator must be a ReviewerFeedbackMessage or the cast throws.
				var message = (ReviewerFeedbackMessage)factory.CreateMessage(MessageTypes.FeedbackToTranslator);
				message.FullUserName = translatorInfo.FullName;
				message.LoginName = translatorInfo.UserName;
				message.DocumentName = CurrentDocument.Name;
				message.ServerUrl = _serverURL;
				message.ProjectName = _projectName;
				message.Role = NotificationUtils.GetRoleTypeString(RoleTypes.Translator);
				// PreviousRole names the role that just delivered and fills the {previous_role}
				// placeholder of the message body.
				message.PreviousRole = NotificationUtils.GetRoleTypeString(RoleTypes.Reviewer1);

				// When this check fails, nothing is inserted, but SubmitChanges and the send
				// request still run.
				if (!string.IsNullOrEmpty(translatorInfo.Email))
				{
					// One guid ties the message, its recipient rows, queue entry and attachment
					// together through their EMailGuid.
					var emailGuid = Guid.NewGuid();

					var recipient =
							 new Networking.DAL.EMailRecipient()
							 {
								 Guid = Guid.NewGuid(),
								 EMailGuid = emailGuid,
								 IsCC = false,
								 RecipientRole = message.Role,
								 UserGuid = translatorInfo.SID
							 };

					var eRecipients = new System.Data.Linq.EntitySet<DAL.EMailRecipient>
											 {
												 recipient
											 };

					// The distribution file is attached only when the settings ask for it and
					// HasAttachmentSent reports false for this user and project.
					var sendAttachment = notificationSettings.AttachDistributionFile && !NotificationUtils.HasAttachmentSent(dtx, recipient.UserGuid, _serverProjectGuid);

					// MessageXML holds the serialized message object; EMailAttachments stays null
					// when no attachment is sent.
					var document = new Networking.DAL.EMailMessage()
						{
							Guid = emailGuid,
							MessageType = (byte)MessageTypes.FeedbackToTranslator,
							MessageXML = message.GetXmlFromObject(),
							ServerProjectGuid = _serverProjectGuid,
							EMailRecipients = eRecipients,
							EMailQueues = new System.Data.Linq.EntitySet<DAL.EMailQueue>()
								  {
									  new Networking.DAL.EMailQueue()
										  {
											  Guid = Guid.NewGuid(),
											  EMailGuid = emailGuid
										  }
								  },
							EMailAttachments = sendAttachment ? new System.Data.Linq.EntitySet<DAL.EMailAttachment>
									  {
										  new Networking.DAL.EMailAttachment()
											  {
												  // The attachment is the XML serialization of a
												  // ProjectFile built from the project guid, the
												  // server URL and the translator's login name.
												  Guid = Guid.NewGuid(),
												  EMailGuid = emailGuid,
												  Attachment = SerializationHelper.SerializeXMLToMemory(
														 new Common.ServerProject.ProjectFile.ProjectFile(_serverProjectGuid, _serverURL, message.LoginName)
														 ).ToArray()
											  }
									  } : null
						};

					// With KeepPMOnCC set, each project user whose ProjectRoles equals exactly the
					// ProjectManager value is added as a CC recipient, tagged with the localized
					// project-manager role name.
					if (notificationSettings.KeepPMOnCC)
					{
						var recipients = document.EMailRecipients;
						var projectManagers = from pm in dtx.ServerProjects.First(x => x.Guid.Equals(_serverProjectGuid)).ServerProjectUsers
								where pm.ProjectRoles == (int)ProjectRoleTypes.ProjectManager
								select new Networking.DAL.EMailRecipient()
										   {
											   Guid = Guid.NewGuid(),
											   EMailGuid = emailGuid,
											   IsCC = true,
											   RecipientRole = pmRes,
											   UserGuid = pm.UserSID
										   };

						// AddRange enumerates the deferred query here, so the CC recipient
						// entities are created at this point.
						recipients.AddRange(projectManagers);
					}

					// Only the message is inserted explicitly; its recipients, queue entry and
					// attachment hang off its entity sets and are inserted with it on submit.
					dtx.EMailMessages.InsertOnSubmit(document);

				}
				dtx.SubmitChanges();
			}

			// This call runs only after the context has been submitted and disposed, so it comes
			// after the message rows are written.
			NotificationUtils.RequestSendMessage(null);
		}
	}
}
