using System.IO;
using System.Text;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A segment's inline XML markup read into the framework's tags (082's bilingual RTF export, 075's Transit filter).
    /// </summary>
    public class ExSegmentXml
    {
        /// <summary>
        /// Reads the markup of one tag (opening, closing or empty, e.g. &lt;b class="x"&gt;) into an inline tag;
        /// null when the text does not start with a tag.
        /// </summary>
        public ExITag ResolveInline(string markup)
        {
            using (var reader = new RentaZoXmlReader(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(markup)), Encoding.UTF8)))
            {
                reader.Read();
                if (!reader.Valid || reader.State != RentaZoXmlReaderStates.stag)
                {
                    return null;
                }
                return new ExITag(reader.Tag);
            }
        }
    }
}
