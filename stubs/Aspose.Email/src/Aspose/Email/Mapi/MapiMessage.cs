// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;

namespace Aspose.Email.Mapi
{
    /// <summary>A message in its Outlook (.msg) form, with the kind of body it was written with.</summary>
    public class MapiMessage
    {
        private readonly MailMessage message;

        private MapiMessage(MailMessage message)
        {
            this.message = message;
        }

        public BodyContentType BodyType => message.bodyType;

        public string Body => message.Body;

        /// <summary>The HTML body; for an RTF body, its HTML rendering.</summary>
        public string BodyHtml => message.HtmlBody;

        public static MapiMessage Load(Stream stream)
        {
            return new MapiMessage(MsgFile.Read(stream));
        }

        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            return new MapiMessage(message.Clone());
        }

        public void Save(Stream stream)
        {
            MsgFile.Write(message, stream, true);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (options is HtmlSaveOptions html)
                HtmlPage.Write(message, stream, html);
            else if (options is MsgSaveOptions msg)
                MsgFile.Write(message, stream, msg.PreserveOriginalDates);
            else
                throw new NotSupportedException("A message is saved only as .msg or as HTML.");
        }
    }
}
