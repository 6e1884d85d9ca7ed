// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Email
{
    /// <summary>Renders a message as one UTF-8 HTML page: optional header block, then the body.</summary>
    internal static class HtmlPage
    {
        internal static void Write(MailMessage mail, Stream stream, HtmlSaveOptions options)
        {
            string body = mail.IsBodyHtml ? mail.HtmlBody ?? ""
                : "<html><head><meta charset=\"utf-8\"></head><body><div style=\"white-space:pre-wrap\">" + WebUtility.HtmlEncode(mail.Body ?? "") + "</div></body></html>";
            if (options.CheckBodyContentEncoding)
                body = Regex.Replace(body, "(<meta[^>]*charset\\s*=\\s*[\"']?)[\\w-]+", "${1}utf-8", RegexOptions.IgnoreCase);
            if (options.ResourceRenderingMode == ResourceRenderingMode.EmbedIntoHtml)
            {
                body = Regex.Replace(body, "cid:([^\"'\\s)>]+)", m =>
                {
                    var image = mail.Attachments.FirstOrDefault(a => string.Equals(a.ContentId?.Trim('<', '>'), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                    return image == null ? m.Value : "data:" + MimeType(image.Name) + ";base64," + Convert.ToBase64String(image.GetBytes());
                });
            }
            if ((options.HtmlFormatOptions & HtmlFormatOptions.WriteHeader) != 0)
            {
                var header = new StringBuilder("<div>");
                Line(header, "From", mail.From == null ? "" : Address(mail.From));
                Line(header, "Sent", mail.date?.ToLocalTime().ToString("F") ?? "");
                Line(header, "To", string.Join("; ", mail.To.Select(Address)));
                if (mail.CC.Count > 0)
                    Line(header, "Cc", string.Join("; ", mail.CC.Select(Address)));
                Line(header, "Subject", mail.Subject ?? "");
                header.Append("</div><hr/>");
                var open = Regex.Match(body, "<body[^>]*>", RegexOptions.IgnoreCase);
                body = open.Success ? body.Insert(open.Index + open.Length, header.ToString()) : header + body;
            }
            var bytes = new UTF8Encoding(false).GetBytes(body);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void Line(StringBuilder header, string label, string value)
        {
            header.Append("<b>").Append(label).Append(":</b> ").Append(WebUtility.HtmlEncode(value)).Append("<br/>");
        }

        private static string Address(MailAddress address)
        {
            return string.IsNullOrEmpty(address.Address) ? address.DisplayName : address.DisplayName + " <" + address.Address + ">";
        }

        private static string MimeType(string name)
        {
            switch (Path.GetExtension(name ?? "").ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".bmp": return "image/bmp";
                default: return "image/jpeg";
            }
        }
    }
}
