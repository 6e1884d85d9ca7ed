/*
 * Represents one XML attribute of a trans-unit element as a mutable name, a namespace URI and a
 * raw value. The name is rewritten in place by two pairs of calls: LooseNamespace drops the prefix
 * and RegainNamespace puts one back, while RemoveNamespaceSeparator turns the first colon into an
 * underscore and RestoreNamespaceSeparator undoes it using state set by the earlier call.
 * GetXmlValue and WriteSimpleXmlForm emit the attribute, optionally applying the same
 * colon-to-underscore change to the output only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common.Legacy
    {
    public class TransUnitAttribute : IComparable
        {
        private string name, value;
        private string namespaceURI;
        /// <summary>
        /// True when the last RemoveNamespaceSeparator found no colon; RestoreNamespaceSeparator
        /// reads it and then clears it.
        /// </summary>
        private bool noSeparatorRemoved;

        public string Name
            {
            get { return name; }
            }

        public string LocalName
            {
            // Everything after the last colon, or the whole name when there is none, since
            // LastIndexOf then gives -1 and Substring starts at 0.
            get { return name.Substring(name.LastIndexOf(':') + 1); }//[BT/#31787]-namespace might be "http://www.very.long.namespace/other_ns:attrname" or "namespacename:tagname"
            } 

        public string Value
            {
            get { return value; }
            }
       public TransUnitAttribute(string name, string namespaceURI, string value)
            {
            this.name = name;
            this.value = value;
            this.namespaceURI = namespaceURI;
            }

        internal TransUnitAttribute Clone()
            {
            TransUnitAttribute t = new TransUnitAttribute(name, namespaceURI, value);
            return t;
            }

        /// <summary>
        /// Returns 0 only for another attribute with equal name and value, ignoring the namespace
        /// URI, and 1 otherwise, so it tests equality rather than giving an order.
        /// </summary>
        public int CompareTo(object obj)
            {
            if (!(obj is TransUnitAttribute)) return 1;
            if (name != (obj as TransUnitAttribute).name) return 1;
            if (value != (obj as TransUnitAttribute).value) return 1;
            return 0;
            }
        /// <summary>
        /// Makes the attributes value to valid.
        /// </summary>
        internal void EscapeValue()
            {
            // The ampersand is replaced first so the entities added by the later replacements are
            // not escaped again; "a<b&c" becomes "a&lt;b&amp;c". The value is changed in place, so
            // a second call escapes the entities once more.
            StringBuilder newValue = new StringBuilder(value);
            newValue.Replace("&", "&amp;");
            newValue.Replace("'", "&apos;");
            newValue.Replace(">", "&gt;");
            newValue.Replace("<", "&lt;");
            value = newValue.ToString();
            }

        internal string GetXmlValue(bool changeNamespaceSeparator)
            {
            StringBuilder sb = new StringBuilder();
            // Only the output copy is renamed and the stored name stays as it is; for "w:val" with
            // changeNamespaceSeparator set, the result starts with " w_val=".
            string cleanedName = name;
            int colonIndex = cleanedName.IndexOf(":");
            if (changeNamespaceSeparator && colonIndex >= 0)
                {
                cleanedName = cleanedName.Remove(colonIndex, 1);
                cleanedName = cleanedName.Insert(colonIndex, "_");
                }
            sb.Append(" " + cleanedName + "=");
            sb.Append('"');
            // Unlike EscapeValue, double quotes are escaped here because the value is wrapped in
            // double quotes, and apostrophes are left as they are.
            StringBuilder valuesb = new StringBuilder(value);
            valuesb.Replace("&", "&amp;");
            valuesb.Replace("\"", "&quot;");
            valuesb.Replace(">", "&gt;");
            valuesb.Replace("<", "&lt;");
            sb.Append(valuesb);
            sb.Append('"');
            return sb.ToString();
            }

        internal string GetXmlValue()
            {
            return GetXmlValue(false);
            }

        /// <summary>
        /// Reduce the name in the attribute to match only the "local name" part. Used in the coverter to search for <paramref name="LocalName"/>
        /// </summary>
        internal void LooseNamespace()
            {
            name = LocalName;
            }

        /// <summary>
        /// Restore the namespace abreviation before reverting back the transunit
        /// </summary>
        /// <param name="abrev">Namespace abreviated form as prefix</param>
        public void RegainNamespace(string abrev)
            {
            // Prepends without checking the current name; for name "val" and abrev "w" the name
            // becomes "w:val".
            name = abrev + ":" + name;
            }

        internal void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator)
            {
            string cleanedName = name;
            if (changeNamespaceSeparator)
                {
                int colonIndex = cleanedName.IndexOf(":");
                if (colonIndex >= 0)
                    {
                    cleanedName = cleanedName.Remove(colonIndex, 1);
                    cleanedName = cleanedName.Insert(colonIndex, "_");
                    }
                }
            // The value goes to the writer unescaped, because WriteAttributeString does its own
            // escaping, unlike the string built by GetXmlValue.
            xml.WriteAttributeString(cleanedName, value);
            }
            
            internal void RemoveNamespaceSeparator()
                {
            // Only the first colon is replaced, so "a:b:c" becomes "a_b:c".
            int colonIndex = name.IndexOf(":");
            noSeparatorRemoved = colonIndex < 0;
            if(colonIndex >= 0)
                {
                name = name.Remove(colonIndex, 1);
                name = name.Insert(colonIndex, "_");
                }

            }

            internal void RestoreNamespaceSeparator()
                {
                // Turns the first underscore back into a colon, unless RemoveNamespaceSeparator
                // found no colon to replace; a name with an underscore before its colon does not
                // round-trip.
                int underscoreIndex = noSeparatorRemoved ? -1 : name.IndexOf("_");
                noSeparatorRemoved = false;
                if (underscoreIndex >= 0)
                {
                    name = name.Remove(underscoreIndex, 1);
                    name = name.Insert(underscoreIndex, ":");
                }
                }
        }
    }
