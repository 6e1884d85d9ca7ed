// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    /// <summary>Renders a message as one HTML page.</summary>
    public class HtmlSaveOptions : SaveOptions
    {
        /// <summary>With EmbedIntoHtml, inline images (cid: links) are written into the page as data.</summary>
        public ResourceRenderingMode ResourceRenderingMode { get; set; }

        /// <summary>WriteHeader puts From, Sent, To, Cc and Subject above the body. No calendar
        /// items are read, so RenderCalendarEvent changes nothing.</summary>
        public HtmlFormatOptions HtmlFormatOptions { get; set; }

        /// <summary>The page is written as UTF-8; with this set the body's own charset is declared so.</summary>
        public bool CheckBodyContentEncoding { get; set; }
    }
}
