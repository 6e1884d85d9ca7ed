// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using MsgReader.Outlook;

namespace Aspose.Email
{
    /// <summary>Reads Outlook .msg files with MsgReader and writes them with MsgKit.</summary>
    internal static class MsgFile
    {
        internal static MailMessage Read(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            var mail = new MailMessage();
            using (var message = new Storage.Message(data, FileAccess.Read, false))
            {
                if (message.Sender != null)
                    mail.From = new MailAddress(message.Sender.Email, message.Sender.DisplayName);
                foreach (var recipient in message.Recipients)
                {
                    var list = recipient.Type == RecipientType.Cc ? mail.CC : recipient.Type == RecipientType.Bcc ? mail.Bcc : mail.To;
                    list.Add(new MailAddress(recipient.Email, recipient.DisplayName));
                }
                mail.Subject = message.Subject ?? "";
                mail.date = message.SentOn?.UtcDateTime;
                string html = message.BodyHtml;
                string rtf = message.BodyRtf;
                // PR_NATIVE_BODY_INFO (1 plain, 2 RTF, 3 HTML) names the body the message was written
                // with; without it, an HTML body (PR_HTML) or an RTF one (PR_RTF_COMPRESSED) decides.
                var native = message.GetMapiProperty("1016");
                int kind = native != null ? Convert.ToInt32(native)
                    : message.GetMapiProperty("1013") != null ? 3
                    : !string.IsNullOrEmpty(rtf) ? (string.IsNullOrEmpty(html) ? 2 : 3) : 1;
                mail.bodyType = kind == 3 ? BodyContentType.Html : kind == 2 ? BodyContentType.Rtf : BodyContentType.PlainText;
                if (mail.bodyType != BodyContentType.PlainText)
                    mail.HtmlBody = !string.IsNullOrEmpty(html) ? html : RtfPipe.Rtf.ToHtml(rtf ?? "");
                // The plain body the message was written with, not the one the HTML body gives; its line ends CRLF, as the
                // message stores them (MsgReader gives them as LF).
                mail.Body = message.BodyText == null ? null : Regex.Replace(message.BodyText, "\r?\n", "\r\n");
                foreach (var item in message.Attachments)
                {
                    if (item is Storage.Attachment attachment)
                        mail.Attachments.Add(new Attachment(attachment.FileName, new MemoryStream(attachment.Data ?? new byte[0]), attachment.ContentId, attachment.IsInline));
                    else if (item is Storage.Message embedded)
                    {
                        var content = new MemoryStream();
                        embedded.Save(content);
                        mail.Attachments.Add(new Attachment(embedded.FileName, new MemoryStream(content.ToArray()), null, false));
                    }
                }
            }
            return mail;
        }

        internal static void Write(MailMessage mail, Stream stream, bool preserveDates)
        {
            var sender = new MsgKit.Sender(mail.From?.Address ?? "", mail.From?.DisplayName ?? "");
            using (var email = new MsgKit.Email(sender, mail.Subject ?? ""))
            {
                foreach (var address in mail.To)
                    email.Recipients.AddTo(address.Address, address.DisplayName);
                foreach (var address in mail.CC)
                    email.Recipients.AddCc(address.Address, address.DisplayName);
                foreach (var address in mail.Bcc)
                    email.Recipients.AddBcc(address.Address, address.DisplayName);
                if (mail.IsBodyHtml)
                    email.BodyHtml = mail.HtmlBody;
                if (mail.Body != null)
                    email.BodyText = mail.Body;
                email.SentOn = preserveDates && mail.date != null ? mail.date : DateTime.UtcNow;
                foreach (var attachment in mail.Attachments)
                    email.Attachments.Add(new MemoryStream(attachment.GetBytes()), attachment.Name, -1, attachment.IsInline, attachment.ContentId ?? "");
                email.Save(stream);
            }
        }
    }
}
