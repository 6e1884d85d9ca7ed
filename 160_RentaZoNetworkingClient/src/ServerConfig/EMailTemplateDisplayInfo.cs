using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.Client.ServerConfig
{
	/// <summary>
	/// One row of TestEMailTemplatesControl's template grid: the notification (NotificationType, its description),
	/// whether to send it in the next test (SendNotification) and its message type.
	/// (In no part of the first commit: written from TestEMailTemplatesControl and its grid's bound columns.)
	/// </summary>
	public class EMailTemplateDisplayInfo
	{
		public EMailTemplateDisplayInfo(EditableEmailTemplateInfo templateInfo)
		{
			MessageType = templateInfo.MessageType;
			NotificationType = templateInfo.Description;
		}

		public EmailMessageTypeId MessageType { get; }

		public string NotificationType { get; }

		public bool SendNotification { get; set; }
	}
}
