/*
 * Serves the stylesheet for entry HTML through one shared instance, created once in a static
 * field; the protected constructor prevents instances outside subclasses. The CSS text comes from
 * a cache keyed by whether images are embedded.
 */
using System.Text;
using Bridarix.Utils.Utils;
using RentaZo.TBInterfaces;
using System.IO;

namespace RentaZo.Termbase.Common
{
    public class TbEntryHtmlCssProvider
    {
        private static readonly TbEntryHtmlCssProvider instance = new TbEntryHtmlCssProvider();

        private AutoLoadTbEntryHtmCssCache cache = new AutoLoadTbEntryHtmCssCache();

        public static TbEntryHtmlCssProvider Instance
        {
            get
            {
                return instance;
            }
        }

        protected TbEntryHtmlCssProvider()
        {
        }

        public string GetCssContent(bool embedImages = false)
        {
            return cache.GetItem(embedImages).CssText;
        }

        public Stream GetCssStream()
        {
            // The stream always uses the image-embedding variant, encoded with Encoding.Default,
            // which depends on the platform.
            return new MemoryStream(Encoding.Default.GetBytes(GetCssContent(true)));
        }
    }

    public class Css : CacheItem
    {
        public string CssText { get; set; }

        public Css(string cssText)
        {
            CssText = cssText;
        }
    }
}
