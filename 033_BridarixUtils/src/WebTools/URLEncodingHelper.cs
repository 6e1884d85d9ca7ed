using System;

namespace Bridarix.Utils.WebTools
{
    /// <summary>
    /// Escapes text to be placed in a URL, and back.
    /// </summary>
    public static class URLEncodingHelper
    {
        public static string EncodeText(string text)
        {
            return text == null ? null : Uri.EscapeDataString(text);
        }

        public static string DecodeText(string text)
        {
            return text == null ? null : Uri.UnescapeDataString(text);
        }
    }
}
