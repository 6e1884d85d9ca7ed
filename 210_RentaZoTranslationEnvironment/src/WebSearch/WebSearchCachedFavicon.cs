/*
 * Pairs a host string with a file path, set through the two-argument constructor or the public
 * setters.
 */
namespace RentaZo.TranslationEnvironment.WebSearch
{
    public class WebSearchCachedFavicon
    {
        /// <summary>
        /// Both properties stay null until assigned.
        /// </summary>
        public WebSearchCachedFavicon()
        {
        }

        public WebSearchCachedFavicon(string host, string filePath)
        {
            Host = host;
            FilePath = filePath;
        }

        public string Host { get; set; }
        public string FilePath { get; set; }
    }
}
