// Missing from the first commit (no part holds it): reads the metadata of a TBX element (Entry.cs's caller), written from
// its callers: the descriptive, administrative and note children of a termEntry, langSet or termGrp.
using System.Linq;
using System.Xml.Linq;
using RentaZo.TBInterfaces;

namespace RentaZo.TaasClient.Lookup
{
    internal static class TBXHelper
    {
        private static readonly string[] metadataElements = { "descrip", "admin", "termNote", "note", "xref" };

        /// <summary>Each metadata child as its type (or element name) and text.</summary>
        public static Metadata[] GetMetadaOfElement(XElement element)
        {
            return element.Elements().Where(e => metadataElements.Contains(e.Name.LocalName))
                .Select(e => new Metadata { Name = (string)e.Attribute("type") ?? e.Name.LocalName, Value = e.Value }).ToArray();
        }
    }
}
