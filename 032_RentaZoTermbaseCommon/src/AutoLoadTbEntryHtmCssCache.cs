// Missing from the first commit (no part holds it): the cache behind TbEntryHtmlCssProvider. Loads the stylesheet
// of the entry HTML (embedded TbEntryHtml.css) once per key and keeps it.
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Termbase.Common
{
    public class AutoLoadTbEntryHtmCssCache
    {
        private readonly Dictionary<bool, Css> items = new Dictionary<bool, Css>();

        /// <summary>
        /// embedImages: the stylesheet carries no image references, so both keys load the same text.
        /// </summary>
        public Css GetItem(bool embedImages)
        {
            lock (items)
            {
                if (!items.TryGetValue(embedImages, out Css css))
                {
                    using (Stream s = typeof(AutoLoadTbEntryHtmCssCache).Assembly.GetManifestResourceStream("RentaZo.Termbase.Common.TbEntryHtml.css"))
                    using (StreamReader r = new StreamReader(s))
                        css = new Css(r.ReadToEnd());
                    items[embedImages] = css;
                }
                return css;
            }
        }
    }
}
