using System;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Email;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.BLL.EMailNotification
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, ServerDocStatusChangeNotificationJob, which mails the project
    /// managers without waiting for the mail server.) Sends one mail in the background through the server's mail server (the
    /// server's mail configuration, as 033's EmailSender.SendEmail sends one synchronously); a failure is logged.
    /// </summary>
    internal static class EmailSender
    {
        public static void SendEmailAsync(string from, string to, string subject, string body, string cc, Attachment[] attachments)
        {
            EmailSmtpConfiguration config = RentaZo.Networking.Common.ServerConfig.ServerConfig.Instance.EmailConfig.ToSmtpEmailConfig();
            Task.Run(() =>
            {
                try
                {
                    using (MailMessage message = new MailMessage(new MailAddress(from), new MailAddress(to)))
                    using (SmtpClient client = new SmtpClient(config.ServerURL, config.Port))
                    {
                        message.Subject = subject;
                        message.Body = body;
                        if (!string.IsNullOrEmpty(cc))
                            message.CC.Add(cc);
                        foreach (Attachment attachment in attachments ?? new Attachment[0])
                            message.Attachments.Add(attachment);
                        client.EnableSsl = config.SSL;
                        if (config.Authentication)
                            client.Credentials = new NetworkCredential(config.UserName, config.Password);
                        client.Send(message);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteError(string.Format("Sending the mail to {0} failed: {1}", to, ex.Message), "EmailSender.SendEmailAsync", "");
                }
            });
        }
    }
}
