// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;

namespace Aspose.Email
{
    /// <summary>An e-mail message: addresses, subject, plain or HTML body and attachments.</summary>
    public class MailMessage
    {
        internal BodyContentType bodyType;
        internal DateTime? date;
        private string htmlBody;

        public MailAddress From { get; set; }

        public MailAddressCollection To { get; private set; } = new MailAddressCollection();

        public MailAddressCollection CC { get; private set; } = new MailAddressCollection();

        public MailAddressCollection Bcc { get; private set; } = new MailAddressCollection();

        public string Subject { get; set; }

        /// <summary>The plain-text body.</summary>
        public string Body { get; set; }

        /// <summary>The HTML body; setting it makes the message an HTML one, its plain-text body the HTML's text.</summary>
        public string HtmlBody
        {
            get => htmlBody;
            set
            {
                htmlBody = value;
                IsBodyHtml = true;
                Body = TextOf(value);
            }
        }

        /// <summary>Whether the HTML body (rather than the plain one) is the message's body.</summary>
        public bool IsBodyHtml { get; set; }

        public Encoding BodyEncoding { get; set; }

        public Encoding PreferredTextEncoding { get; set; }

        public Encoding SubjectEncoding { get; set; }

        public AttachmentCollection Attachments { get; private set; } = new AttachmentCollection();

        /// <summary>Reads an Outlook .msg file.</summary>
        public static MailMessage Load(Stream stream, LoadOptions options)
        {
            return MsgFile.Read(stream);
        }

        public MailMessage Clone()
        {
            var copy = (MailMessage)MemberwiseClone();
            copy.From = From == null ? null : new MailAddress(From.Address, From.DisplayName);
            copy.To = Copy(To);
            copy.CC = Copy(CC);
            copy.Bcc = Copy(Bcc);
            copy.Attachments = new AttachmentCollection();
            copy.Attachments.AddRange(Attachments.Select(a => new Attachment(a.Name, new MemoryStream(a.GetBytes()), a.ContentId, a.IsInline)));
            return copy;
        }

        /// <summary>Writes the message as an Outlook .msg file.</summary>
        public void Save(Stream stream, SaveOptions options)
        {
            if (!(options is MsgSaveOptions msgOptions))
                throw new NotSupportedException("A mail message is saved only as an Outlook .msg file.");
            MsgFile.Write(this, stream, msgOptions.PreserveOriginalDates);
        }

        // The text of an HTML body: head, scripts and styles left out, white space as one space, a blank line after each
        // paragraph and heading, a line break for br and after each div, list item and table row, the other tags left out
        // and the entities decoded.
        private static string TextOf(string html)
        {
            if (html == null)
                return null;
            string text = Regex.Replace(html, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"</(p|h[1-6])\s*>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\b[^>]*>|</(div|li|tr)\s*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            text = Regex.Replace(Regex.Replace(text, @" *\n *", "\n"), @"\n{3,}", "\n\n").Trim(' ', '\n');
            return text.Replace("\n", "\r\n");
        }

        private static MailAddressCollection Copy(MailAddressCollection addresses)
        {
            var copy = new MailAddressCollection();
            copy.AddRange(addresses.Select(a => new MailAddress(a.Address, a.DisplayName)));
            return copy;
        }
    }
}
