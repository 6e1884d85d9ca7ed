using System.Net;
using System.Text;

namespace Bridarix.Utils.WebTools
{
    /// <summary>
    /// Escapes text to be placed in HTML.
    /// </summary>
    public static class HTMLEncodingHelper
    {
        public static string EscapeHtml(this string text)
        {
            return text == null ? null : WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// Escapes the text and keeps runs of spaces visible: every space that follows another one becomes a non-breaking space.
        /// </summary>
        public static string EscapeHtmlAndPreserveSpaces(this string text)
        {
            string escaped = EscapeHtml(text);
            if (escaped == null)
                return null;
            var sb = new StringBuilder(escaped.Length);
            for (int i = 0; i < escaped.Length; i++)
                sb.Append(escaped[i] == ' ' && i > 0 && escaped[i - 1] == ' ' ? "&nbsp;" : escaped[i].ToString());
            return sb.ToString();
        }
    }
}
