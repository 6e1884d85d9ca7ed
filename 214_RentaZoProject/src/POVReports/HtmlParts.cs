/*
 * Holds the separate parts of one HTML page (title, stylesheet links, inline style and body) for
 * assembly elsewhere.
 */
using System.Collections.Generic;

namespace RentaZo.Project.POVReports
{
    public class HtmlParts
    {
        public string Title { get; set; }
        /// <summary>
        /// Starts as an empty list, so links can be added without a null check.
        /// </summary>
        public List<string> CssLink { get; set; } = new List<string>();
        public string Css { get; set; }
        public string Body { get; set; }
    }
}
