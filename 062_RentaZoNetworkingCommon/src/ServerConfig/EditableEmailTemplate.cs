/*
 * Email template for one message type with its placeholders, a fixed default subject and body, and
 * an editable subject and body.
 */
using System;
using System.Linq;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Networking.Common.ServerConfig
{
	[Serializable]
	public class EditableEmailTemplate
	{
		public readonly EmailMessageTypeId MessageType;
		public readonly string[] PlaceHolders;
		public readonly string DefaultSubject;
        public readonly string DefaultBody;
        public string Subject;
		public string Body;

		public bool IsDefault
        {
			// Ordinal, case-sensitive comparison. The constructor trims all four strings, so a
			// body of " Hi " against a default of "Hi" counts as default, but values assigned
			// later are compared exactly as given.
			get { return Body.Equals(DefaultBody) && Subject.Equals(DefaultSubject); }
		}

        public EditableEmailTemplate(EmailMessageTypeId messageType, System.Collections.Generic.IEnumerable<string> placeHolders, string defaultSubject, string defaultBody, string subject, string body) 
		{
			MessageType = messageType;
			PlaceHolders = placeHolders.ToArray();
			DefaultSubject = defaultSubject.Trim();
            DefaultBody = defaultBody.Trim();
			Subject = subject.Trim();
			Body = body.Trim();
		}
	}
}
