namespace Bridarix.Utils.Email
{
	/// <summary>
	/// The SMTP server and sender that mails go out through.
	/// </summary>
	public class EmailSmtpConfiguration
	{
		public string SenderName { get; set; }
		public string SenderAddress { get; set; }
		public string ServerURL { get; set; }
		public int Port { get; set; } = 25;
		public bool SSL { get; set; }
		public bool Authentication { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
	}
}
