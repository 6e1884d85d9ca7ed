using System;
using System.Net;
using System.Net.Mail;

namespace Bridarix.Utils.Email
{
	/// <summary>
	/// Sends mails through an SMTP server.
	/// </summary>
	public static class EmailSender
	{
		/// <summary>
		/// False, with the reason in errorMessage, when the mail could not be sent.
		/// </summary>
		public static bool SendEmail(EmailSmtpConfiguration config, string to, string subject, string body, string cc, out string errorMessage)
		{
			errorMessage = null;
			try
			{
				using (MailMessage message = new MailMessage(new MailAddress(config.SenderAddress, config.SenderName), new MailAddress(to)))
				using (SmtpClient client = new SmtpClient(config.ServerURL, config.Port))
				{
					message.Subject = subject;
					message.Body = body;
					if (!String.IsNullOrEmpty(cc))
						message.CC.Add(cc);
					client.EnableSsl = config.SSL;
					if (config.Authentication)
						client.Credentials = new NetworkCredential(config.UserName, config.Password);
					client.Send(message);
				}
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return false;
			}
		}
	}
}
