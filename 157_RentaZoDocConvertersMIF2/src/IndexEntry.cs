using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// One level of an index marker's text (the parts between ':' and ';'). Markers sharing an
    /// entry share the instance, so it is imported and translated once.
    /// </summary>
    public class IndexEntry : ICanContainBuildingAndFontBlocks
    {
        private string translatedDefinition;

        public bool AlreadyImported { get; set; }
        public string Definition { get; set; }
        /// <summary>The entry with its parents, joined by ':' (the key in the entry collection).</summary>
        public string DefinitionWithParentValue { get; set; }
        public int SectionNumber { get; set; } = -1;
        public bool AlreadyTranslated { get; private set; }

        public string TranslatedDefinition
        {
            get { return AlreadyTranslated ? translatedDefinition : Definition; }
            set { translatedDefinition = value; AlreadyTranslated = true; }
        }

        public FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog)
        {
            return new FontFormat();
        }
            /// <summary>Writes the collection as an "indexEntryCollection" element, one "indexEntry" per key.</summary>
        public static void WriteIndexEntryCollectionToXmlTextWriter(Dictionary<string, IndexEntry> collection, XmlTextWriter writer)
        {
            writer.WriteStartElement("indexEntryCollection");
            foreach (KeyValuePair<string, IndexEntry> pair in collection)
            {
                writer.WriteStartElement("indexEntry");
                writer.WriteAttributeString("key", pair.Key);
                writer.WriteAttributeString("definition", pair.Value.Definition);
                writer.WriteAttributeString("definitionWithParent", pair.Value.DefinitionWithParentValue ?? string.Empty);
                writer.WriteAttributeString("sectionNumber", pair.Value.SectionNumber.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Reads what WriteIndexEntryCollectionToXmlTextWriter wrote; the reader stands on "indexEntryCollection".</summary>
        public static Dictionary<string, IndexEntry> ReadIndexEntryCollectionFromXmlTextReader(XmlReader reader)
        {
            var collection = new Dictionary<string, IndexEntry>();
            using (XmlReader sub = reader.ReadSubtree())
            {
                while (sub.Read())
                {
                    if (sub.NodeType != XmlNodeType.Element || sub.LocalName != "indexEntry")
                        continue;
                    collection[sub.GetAttribute("key")] = new IndexEntry
                    {
                        Definition = sub.GetAttribute("definition"),
                        DefinitionWithParentValue = sub.GetAttribute("definitionWithParent"),
                        SectionNumber = int.Parse(sub.GetAttribute("sectionNumber"))
                    };
                }
            }
            return collection;
        }
    }
}
