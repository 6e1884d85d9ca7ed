// Missing from the first commit (no part holds it): the cache behind TbEntryHtmlCssProvider. Loads the stylesheet
// of the entry HTML (embedded TbEntryHtml.css) once and keeps it.
using System.IO;

namespace RentaZo.Termbase.Common
{
    public class AutoLoadTbEntryHtmCssCache
    {
        private readonly object sync = new object();
        private Css css;

        /// <summary>
        /// embedImages: the stylesheet carries no image references, so both answers are the same stylesheet.
        /// </summary>
        public Css GetItem(bool embedImages)
        {
            lock (sync)
            {
                if (css == null)
                {
                    using (Stream s = typeof(AutoLoadTbEntryHtmCssCache).Assembly.GetManifestResourceStream("RentaZo.Termbase.Common.TbEntryHtml.css"))
                    using (StreamReader r = new StreamReader(s))
                        css = new Css(r.ReadToEnd());
                }
                return css;
            }
        }
    }
}
