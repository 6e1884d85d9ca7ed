using System.Collections.Generic;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The legacy HTML filter's tag tables (in no part; written from HTMLConverter's calls): the tags that break a segment,
    /// the tags whose content is skipped, the drop-down list tag, and the attributes translated in each tag.
    /// </summary>
    internal static class Constants
    {
        internal static readonly string[] SegmentBreakerTags =
        {
            "html", "head", "title", "body", "p", "div", "br", "hr", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "li", "dl", "dt", "dd",
            "table", "tr", "td", "th", "thead", "tbody", "tfoot", "caption", "pre", "blockquote", "form", "select", "option", "textarea",
            "address", "center", "frameset", "frame", "iframe", "noframes", "section", "article", "header", "footer", "nav", "aside",
            "figure", "figcaption", "main", "meta", "link", "script", "style",
        };

        internal static readonly string[] TagsToIgnore = { "script", "style" };

        internal const string DropDownList = "select";

        private static Dictionary<string, string[]> attributesToTranslate;

        internal static void Init()
        {
            if (attributesToTranslate != null)
            {
                return;
            }
            attributesToTranslate = new Dictionary<string, string[]>
            {
                { "img", new[] { "alt", "title" } },
                { "area", new[] { "alt", "title" } },
                { "input", new[] { "value", "alt", "title", "placeholder" } },
                { "a", new[] { "title" } },
                { "abbr", new[] { "title" } },
                { "acronym", new[] { "title" } },
                { "meta", new[] { "content" } },
                { "option", new[] { "label" } },
                { "optgroup", new[] { "label" } },
                { "td", new[] { "abbr" } },
                { "th", new[] { "abbr" } },
                { "textarea", new[] { "placeholder" } },
            };
        }

        /// <summary>The translatable attributes of the (lower-case) tag, or null.</summary>
        internal static string[] AttributesToTranslate(string tagName)
        {
            Init();
            string[] names;
            return attributesToTranslate.TryGetValue(tagName, out names) ? names : null;
        }
    }
}
