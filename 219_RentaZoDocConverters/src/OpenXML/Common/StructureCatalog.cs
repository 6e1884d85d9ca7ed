/*
 * Keeps a named catalog of structures, each given a sequential decimal string id, and builds
 * placeholder tags in the catalog's name that refer to a structure only by that id. Two
 * dictionaries are kept in step: one maps a structure's string form to its id, the other maps the
 * id back to the structure object. SaveCatalogs writes a list of catalogs to XML, and LoadCatalogs
 * reads them back into the same list. Both walk the list in the same order, so the catalogs must
 * be passed in the order they were saved.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using RentaZo.DocConverterFramework;

namespace RentaZo.DocConverters.OpenXML.Common
{
    public class StructureCatalog
    {
        private string name = string.Empty;
        public string Name { get { return name; } }

        /// <summary>
        /// Keys are the structure's ToString() text; values are ids "0", "1", … taken from the
        /// count at insert time.
        /// </summary>
        private Dictionary<string, string> str2id = new Dictionary<string, string>();
        /// <summary>
        /// Holds the same ids as str2id, mapped back to the structure object.
        /// </summary>
        private Dictionary<string, ITransUnitObject> id2str = new Dictionary<string, ITransUnitObject>();

        public StructureCatalog(string name)
        {
            this.name = name;
        }

        public bool ContainsStructure(ITransUnitObject rPr)
        {
            return str2id.ContainsKey(rPr.ToString());
        }
        /// <summary>
        /// The new id is the current count, so the first entry gets "0" and the third gets "2". A
        /// structure whose ToString() text is already present makes Dictionary.Add throw, so
        /// callers check ContainsStructure first.
        /// </summary>
        public void CatalogizeStructure(ITransUnitObject rPr)
        {
            // Both dictionaries must grow together, because the id given to str2id is the same
            // number as id2str's key on the next line.
            str2id.Add(rPr.ToString(), str2id.Count.ToString());
            id2str.Add(id2str.Count.ToString(), rPr);
        }

        public TransUnitElement GetReplacementTagForStructure(ITransUnitObject rPr) { return GetReplacementTagForStructure(rPr, false); }
        /// <summary>
        /// The only factory that passes true in the fourth constructor position; it carries no id
        /// attribute.
        /// </summary>
        public TransUnitElement GetReplacementClosure() { return new TransUnitElement(name, null, false, true, true); }
        public TransUnitElement GetReplacementTagForStructure(ITransUnitObject entry, bool empty) { return GetReplacementTagForStructure(entry, empty, true); }
        /// <summary>
        /// This function creates the replacement tag carrying the id stored in the id-structure dictionary for the structure.
        /// Pass the 'false' value as isSimpleToken parameter if you don't want to make the simple token from the output tag.
        /// </summary>
        public TransUnitElement GetReplacementTagForStructure(ITransUnitObject entry, bool empty, bool isSimpleToken)
        {
            TransUnitElement returnWith = new TransUnitElement(name, null, empty, false, isSimpleToken);
            // Throws KeyNotFoundException if the structure was never catalogued.
            returnWith.AddAttribute(new TransUnitAttribute(Att_ID, null, str2id[entry.ToString()]));

            return returnWith;
        }
        
        public ITransUnitObject GetReplacementTagWhitoutStructure() { return GetReplacementTagWhitoutStructure(false);	}
        public ITransUnitObject GetReplacementTagWhitoutStructure(bool addTransformOpenAttribute)
        {
            // An empty simple-token tag in the catalog's name with no id attribute.
            var inputTag = new TransUnitElement(name, null, true, false, true);
            if (addTransformOpenAttribute)
            {
                inputTag.AddTransformAttribute(ExITagType.ExITagType_Begin);
            }
            return inputTag;
        }
        /// <summary>
        /// An empty tag that carries the structure's id plus transform="close". The structure must
        /// already be catalogued, or the lookup throws.
        /// </summary>
        public ITransUnitObject GetReplacementClosureForStructure(ITransUnitObject entry)
        {
            TransUnitElement output = new TransUnitElement(name, null, true, false, true);
            output.AddAttribute(new TransUnitAttribute(Att_ID, null, str2id[entry.ToString()]));
            output.AddAttribute(new TransUnitAttribute("transform", null, "close"));
            return output;
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown id.
        /// </summary>
        public ITransUnitObject GetStructure(string id) { if (!id2str.ContainsKey(id)) return null; return id2str[id]; }

        private const string Tag_Catalogs = "Catalogs";
        private const string Tag_Catalog = "Catalog";
        private const string Att_Name = "name";
        private const string Tag_Structure = "Structure";
        private const string Att_ID = "id";
        /// <summary>
        /// Produces Catalogs/Catalog[name]/Structure[id] elements, with each structure's simple XML
        /// form inside its Structure element.
        /// </summary>
        public static void SaveCatalogs(List<StructureCatalog> scs, XmlTextWriter xml)
        {
            xml.WriteStartElement(Tag_Catalogs);

            foreach (StructureCatalog sc in scs)
            {
                xml.WriteStartElement(Tag_Catalog);
                xml.WriteAttributeString(Att_Name, sc.name);

                foreach (string id in sc.id2str.Keys)
                {
                    xml.WriteStartElement(Tag_Structure);
                    xml.WriteAttributeString(Att_ID, id);
                    
                    // The SCTransform edits below are applied to the value returned by Clone
                    // rather than to the catalogued entry itself.
                    ITransUnitObject structure = sc.id2str[id].Clone();
                    AddSCTransformAttributesToTags(structure);
                    structure.WriteSimpleXmlForm(xml, true);

                    // WriteFullEndElement keeps an empty structure as a start and end tag pair,
                    // which LoadCatalogs reads back as an empty text entry.
                    xml.WriteFullEndElement();
                }

                xml.WriteFullEndElement();
            }

            xml.WriteFullEndElement();
        }

        private static void WriteTransformedStructure(XmlTextWriter xml, ITransUnitObject str)
        {
            if (str is TransUnitText)
            {
                (str as TransUnitText).WriteSimpleXmlForm(xml);
                return;
            }
            if (str is TransUnitElement)
            {
                TransUnitElement element = (TransUnitElement)(str as TransUnitElement);

                string elementName = element.Name;
                int nameSepIdx = elementName.IndexOf(":");
                if (nameSepIdx >= 0)
                {
                    elementName = elementName.Remove(nameSepIdx, 1);
                    elementName = elementName.Insert(nameSepIdx, "_");
                }

                xml.WriteStartElement(elementName);
                foreach (TransUnitAttribute attr in element.Attributes)
                {
                    attr.WriteSimpleXmlForm(xml, true);
                }

                if (element.IsEmpty)
                    xml.WriteEndElement();

                foreach (ITransUnitObject child in element.Childs)
                {
                    WriteTransformedStructure(xml, child);
                }
                return;
            }
            throw new ApplicationException("Unexpected type.");
        }
        
        /// <summary>
        /// Records each simple token's begin, end or standalone role in an SCTransform attribute,
        /// then forces it to standalone. A close tag maps to End even if it is empty; a non-close
        /// empty tag maps to Standalone; any other tag maps to Begin. Children are handled
        /// recursively, text is left alone, and any other object type throws.
        /// </summary>
        private static void AddSCTransformAttributesToTags(ITransUnitObject str)
        {
            if (str is TransUnitText)
            {
                return;
            }
            if (str is TransUnitElement)
            {
                TransUnitElement element = (TransUnitElement)(str as TransUnitElement);
                if (element.IsSimpleToken)
                {
                    ExITagType transformType = ExITagType.ExITagType_Begin;
                    if (element.IsClose)
                    {
                        transformType = ExITagType.ExITagType_End;
                    }
                    if (transformType == ExITagType.ExITagType_Begin && element.IsEmpty)
                    {
                        transformType = ExITagType.ExITagType_Standalone;
                    }
                    element.AddTransformAttribute(transformType, "SCTransform");
                    element.ChangeType(ExITagType.ExITagType_Standalone);
                }

                foreach (ITransUnitObject child in element.Childs)
                {
                    AddSCTransformAttributesToTags(child);
                }
                return;
            }
            throw new ApplicationException("Unixpected type.");
        }

        /// <summary>
        /// Each catalog in the list must match the next Catalog element by name, or reading fails.
        /// </summary>
        public static void LoadCatalogs(List<StructureCatalog> scs, XmlTextReader xml)
        {
            if (!xml.ReadToFollowing(Tag_Catalogs)) throw new Exception("Catalog reading error.");

            foreach (StructureCatalog sc in scs)
            {
                if (!xml.ReadToFollowing(Tag_Catalog))
                {
                    // If the XML has no more Catalog elements, an "sdt" or "idxm" catalog ends
                    // loading without error, and any later catalogs in the list are not loaded. A
                    // missing catalog with any other name throws.
                    if ((sc.Name == "sdt") || (sc.Name == "idxm"))
                        return;
                    else
                        throw new Exception("Catalog reading error.");
                }
                if (!xml.MoveToAttribute(Att_Name)) throw new Exception("Catalog reading error.");
                if (sc.name != xml.Value) throw new Exception("Catalog reading error.");
                xml.MoveToElement();

                // Steps past the Catalog start tag. The loop then runs until the reader reaches
                // the Catalog end tag, so an empty catalog adds nothing. Every node met before
                // that must be a Structure element, otherwise it throws.
                xml.Read();
                while (xml.Name != Tag_Catalog)
                {
                    if (xml.Name != Tag_Structure) throw new Exception("Catalog reading error.");
                    if (!xml.MoveToAttribute(Att_ID)) throw new Exception("Catalog reading error.");
                    string id = xml.Value;

                    xml.Read();

                    ITransUnitObject str;
                    // A Structure end tag straight after the start tag means the saved structure
                    // had no content.
                    if ((xml.NodeType == XmlNodeType.EndElement) && (xml.Name == Tag_Structure))
                    {
                        str = new TransUnitText(string.Empty);
                    }
                    else
                    {
                        if ((xml.NodeType == XmlNodeType.Text) || (xml.NodeType == XmlNodeType.Whitespace) || (xml.NodeType == XmlNodeType.SignificantWhitespace))
                        {
                            str = new TransUnitText(xml.Value);
                        }
                        else
                        {
                            // Element content is parsed, and then the standalone form written by
                            // SaveCatalogs is turned back into its recorded tag type.
                            str = TransUnitElement.ReadFromStream(xml);
                            RemoveSCTransformAttributesToTags(str);
                        }
                        // Moves past the content, onto the Structure end tag.
                        xml.Read();
                    }

                    str.RestoreNamespaceSeparator();
                    sc.id2str.Add(id, str);
                    // The reverse key is built from GetXmlValue(), while CatalogizeStructure keys
                    // by ToString(). A repeated id or repeated value makes Add throw.
                    sc.str2id.Add(str.GetXmlValue(), id);
                    // Moves past the Structure end tag to the next Structure element or to the
                    // Catalog end tag.
                    xml.Read();
                }
            }
        }

        /// <summary>
        /// Undoes AddSCTransformAttributesToTags. It restores each tag's type from its SCTransform
        /// attribute, removes the attribute and recurses into children. Tags without the attribute
        /// keep their type.
        /// </summary>
        private static void RemoveSCTransformAttributesToTags(ITransUnitObject str)
        {
            if (str is TransUnitText)
            {
                return;
            }
            if (str is TransUnitElement)
            {
                TransUnitElement element = (TransUnitElement)(str as TransUnitElement);
                if (element.HasAttribute("SCTransform", false))
                {
                    ExITagType transformType = element.GetTransformType("SCTransform");
                    element.RemoveAttribute("SCTransform", false);
                    element.ChangeType(transformType);
                }

                foreach (ITransUnitObject child in element.Childs)
                {
                    RemoveSCTransformAttributesToTags(child);
                }
                return;
            }
            throw new ApplicationException("Unixpected type.");
        }

        /// <summary>
        /// The name is kept. Because ids come from the count, numbering starts again at "0" after
        /// clearing.
        /// </summary>
        public void Clear()
        {
            id2str.Clear();
            str2id.Clear();
        }
    }
}
