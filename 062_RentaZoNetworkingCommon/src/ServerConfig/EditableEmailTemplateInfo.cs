/*
 * Read-only pairing of an email message type with a description, fixed at construction and
 * serializable.
 */
using System;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Networking.Common.ServerConfig
{
	[Serializable]
	public class EditableEmailTemplateInfo
	{
		public readonly EmailMessageTypeId MessageType;
        public readonly string Description;

		public EditableEmailTemplateInfo(EmailMessageTypeId messageType, string description) 
		{
			MessageType = messageType;
            Description = description;
        }
	}
}
