using System.Net;

namespace RentaZo.DocConverters.HTML
{
    /// <summary>
    /// The legacy HTML filter's entity table (in no part; written from HTMLConverter's calls): an entity's name (without
    /// '&amp;' and ';', a named one or a numeric "#160"/"#xA0") resolved to its character.
    /// </summary>
    internal static class EntityConverter
    {
        /// <summary>The entity's character (boxed), or null when the name is no known single-character entity.</summary>
        internal static object Resolve(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string entity = "&" + name + ";";
            string text = WebUtility.HtmlDecode(entity);
            if (text == entity || text.Length != 1)
            {
                return null;
            }
            return text[0];
        }
    }
}
