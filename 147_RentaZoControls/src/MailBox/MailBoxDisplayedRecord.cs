using System;

namespace RentaZo.Controls.MailBox
{
	/// <summary>
	/// A mail box message as the message list shows it; each record gets its own Guid, by which the list keeps
	/// its selection when it is rebuilt. Written from its callers (mail box panel, row control, comparer).
	/// </summary>
	public class MailBoxDisplayedRecord
	{
		public MailBoxDisplayedRecord(DateTime received, string text)
		{
			Received = received;
			Text = text;
			Guid = Guid.NewGuid();
		}

		public event Action InfoChanged;

		public Guid Guid { get; }

		public DateTime Received { get; }

		public string Text { get; }
	}
}
