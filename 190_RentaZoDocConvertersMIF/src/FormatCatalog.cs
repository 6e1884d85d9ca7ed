// Written from its callers (no part holds it): the formats of a MIF document by tag, with the encoding of their font and
// whether they are locked. MifConverter fills one from the skeleton's character formats (FontCatalog) and one from the
// paragraph formats of the converted XML (PgfCatalog); TagModifier and TagReverser look up the encoding of the "\x"
// escapes by the current format, and the character format names that definitions refer to as "<Name\>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
    [Serializable]
    internal class FormatCatalog
    {
        readonly List<string> names = new List<string>();
        readonly Dictionary<string, string> encodings = new Dictionary<string, string>();
        readonly Dictionary<string, bool> locked = new Dictionary<string, bool>();

        public int Count { get { return names.Count; } }

        public string getName(int index)
        {
            return names[index];
        }

        /// <summary>The FEncoding of the format's font (without its quotes), null where the format names none.</summary>
        public string getEncoding(string name)
        {
            string encoding;
            return name != null && encodings.TryGetValue(name, out encoding) ? encoding : null;
        }

        public bool getLocked(string name)
        {
            bool value;
            return name != null && locked.TryGetValue(name, out value) && value;
        }

        /// <summary>The character formats: the Font entries of the skeleton's FontCatalog statement.</summary>
        public void fillFormatCatalogFromMed(StreamReader med)
        {
            using (XmlTextReader reader = new XmlTextReader(med))
            {
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Name != "FontCatalog")
                        continue;
                    foreach (MifStatement font in MifStatement.ParseAll(reader.ReadElementContentAsString()))
                    {
                        if (font.Name != "Font")
                            continue;
                        string tag = null, encoding = null;
                        bool isLocked = false;
                        foreach (MifStatement child in font.Children)
                        {
                            if (child.Name == "FTag")
                                tag = Unquote(child.Args);
                            else if (child.Name == "FEncoding")
                                encoding = Unquote(child.Args);
                            else if (child.Name == "FLocked")
                                isLocked = child.Args == "Yes";
                        }
                        Add(tag, encoding, isLocked);
                    }
                    return;
                }
            }
        }

        /// <summary>The paragraph formats: the Pgf entries of the PgfCatalog element of the converted XML.</summary>
        public void fillFormatCatalogFromXml(StreamReader xml)
        {
            using (XmlTextReader reader = new XmlTextReader(xml))
            {
                reader.XmlResolver = null;
                if (!reader.ReadToFollowing("PgfCatalog") || reader.IsEmptyElement)
                    return;
                string tag = null, encoding = null;
                bool isLocked = false;
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == "PgfCatalog"))
                {
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Pgf")
                    {
                        Add(tag, encoding, isLocked);
                        tag = encoding = null;
                        isLocked = false;
                    }
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    string value = reader.GetAttribute("val");
                    if (reader.Name == "PgfTag")
                        tag = Unquote(value);
                    else if (reader.Name == "FEncoding")
                        encoding = Unquote(value);
                    else if (reader.Name == "PgfLocked")
                        isLocked = value == "Yes";
                }
            }
        }

        void Add(string name, string encoding, bool isLocked)
        {
            if (name == null || encodings.ContainsKey(name))
                return;
            names.Add(name);
            encodings[name] = encoding;
            locked[name] = isLocked;
        }

        static string Unquote(string value)
        {
            if (value != null && value.Length >= 2 && value[0] == '`' && value[value.Length - 1] == '\'')
                return value.Substring(1, value.Length - 2);
            return value;
        }
    }
}
