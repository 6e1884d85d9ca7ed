/*
 * Holds a TM entry's list of custom properties, matched by name without regard to case, and
 * serializes it as XML and in the compact binary format. The list is created lazily, so null and
 * empty both mean no properties, and every reader of the list checks for null first. Add rejects
 * duplicate names and, by default, reserved names. SetFrom overwrites or adds each property of
 * another instance through Remove and Add. XML goes through each property's own WriteXml and
 * ReadXml, and the binary form stores a presence flag before the array.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMEntryMetadata : IXmlSerializable, ICompactSerializable
    {
        /// <summary>
        /// Stays null until the first Add, XML read or list-taking constructor. When filled through
        /// Add, its names are unique under case-insensitive comparison.
        /// </summary>
        private List<TMCustomProperty> props;
        
        /// <summary>
        /// Returns a new array of names in list order, empty when props is null, so later changes
        /// to the list do not alter it.
        /// </summary>
        public IEnumerable<string> DefinedProperties
        {
            get
            {
                string[] result = new string[props == null ? 0 : props.Count];
                for (int i = 0; i != result.Length; i++) {
                    result[i] = this.props[i].Name;
                }
                return result;
            }
        }

        public int PropertyCount
        {
            get
            {
                return props == null ? 0 : props.Count;
            }
        }

        /// <summary>
        /// The index must be below PropertyCount. While props is null, every call fails.
        /// </summary>
        public TMCustomProperty GetProperty(int ix)
        {
            return props[ix];
        }

        public bool IsDefined(string name)
        {
            if (props == null) return false;

            foreach (TMCustomProperty prop in props) {
                // Names compare under the invariant culture ignoring case, so "Client" and
                // "CLIENT" name the same property.
                if (prop.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the given custom property. Field name and property type must be unique.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="checkBuiltInFields"></param>
        public void Add(TMCustomProperty prop, bool checkBuiltInFields = true)
        {
            // Passing false for checkBuiltInFields skips the reserved-name check, but the
            // duplicate check below always runs.
            if (checkBuiltInFields && TMMetaScheme.IsFieldNameReserved(prop.Name)) {
                throw new ApplicationException("There is a built-in field with this name.");
            }

            if (IsDefined(prop.Name)) {
                throw new ApplicationException("A property with this name is already stored");
            }

            if (props == null) props = new List<TMCustomProperty>();
            props.Add(prop);
        }

        /// <summary>
        /// Throws when the name is absent. Otherwise it removes only the first case-insensitive
        /// match and returns at once, before the enumeration could continue over the changed list.
        /// </summary>
        public void Remove(string name)
        {
            if (!IsDefined(name)) {
                throw new ApplicationException("No property with this name is stored.");
            }
            foreach (TMCustomProperty prop in props) {
                if (prop.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
                    props.Remove(prop);
                    return;
                }
            }
        }

        /// <summary>
        /// Case-insensitive lookup that returns null, rather than throwing, when props is null or
        /// no name matches.
        /// </summary>
        public TMCustomProperty this[string name]
        {
            get
            {
                if (props == null) {
                    return null;
                }
                foreach (TMCustomProperty prop in props) {
                    if (prop.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
                        return prop;
                    }
                }
                return null;
            }
        }

        public TMEntryMetadata()
        {
        }

        /// <summary>
        /// Copies the list but not the properties in it, so both instances share the same
        /// TMCustomProperty objects, whose fields are readonly.
        /// </summary>
        public TMEntryMetadata Clone()
        {
            TMEntryMetadata result = new TMEntryMetadata();
            if (props != null) {
                result.props = new List<TMCustomProperty>(props);
            }

            return result;
        }

        /// <summary>
        /// Empties the list but keeps it allocated. An instance that was never filled stays null.
        /// </summary>
        public void Clear()
        {
            if (props != null) {
                props.Clear();
            }
        }

        /// <summary>
        /// For each name in source, any property here with that name is removed and source's
        /// property is added. Matching names therefore take source's value, and other names stay.
        /// Add runs with the reserved-name check on, so a reserved name in source throws after the
        /// names before it have already been applied.
        /// </summary>
        public void SetFrom(TMEntryMetadata source)
        {
            if (source == null) throw new ArgumentNullException("source");

            foreach (string propName in source.DefinedProperties) {
                bool deleteFirst = false;
                if (props != null) {
                    foreach (TMCustomProperty prop in props) {
                        if (prop.Name.Equals(propName, StringComparison.InvariantCultureIgnoreCase)) {
                            deleteFirst = true;
                        }
                    }
                }
                if (deleteFirst) {
                    Remove(propName);
                }
                Add(source[propName]);
            }
        }

        public override string ToString()
        {
            // Formats the properties as "Name: value" pairs joined by "; ". For example, A=1 and
            // B=x give "A: 1; B: x". A property without a value makes ValueAsString, and so this
            // method, throw.
            if (props == null || props.Count == 0) return "";

            string result = "";
            for (int i = 0; i != props.Count; i++) {
                if (i > 0) result += "; ";
                result += props[i].Name + ": " + props[i].ValueAsString();
            }
            return result;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Replaces any existing list and reads the whole current element into a string, which
        /// moves the outer reader past that element. A separate reader then scans the string and
        /// hands each TMCustomProperty element to TMCustomProperty.ReadXml.
        /// </summary>
        public void ReadXml(XmlReader xmlReader)
        {
            props = new List<TMCustomProperty>();
            string content = xmlReader.ReadOuterXml();

            using (XmlReader innerReader = XmlReader.Create(new System.IO.StringReader(content))) {
                do {
                    if ((innerReader.Name == TMCustomProperty.XmlTag_Root) && (innerReader.NodeType == XmlNodeType.Element)) {
                        props.Add(TMCustomProperty.ReadXml(innerReader));
                    }
                } while (innerReader.Read());
            }
        }

        /// <summary>
        /// Writes only the property elements, because the enclosing element belongs to the
        /// XmlSerializer caller. A null list writes nothing.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (props != null) {
                foreach (TMCustomProperty prop in props) {
                    prop.WriteXml(writer);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the internal list itself, possibly null. Changes made through it bypass Add's
        /// duplicate and reserved-name checks.
        /// </summary>
        public List<TMCustomProperty> GetPropertyList()
        {
            return props;
        }

        /// <summary>
        /// Adopts the given list as it is, without copying it or checking its names.
        /// </summary>
        public TMEntryMetadata(List<TMCustomProperty> props)
        {
            this.props = props;
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Flag 1 marks a non-null list, so null and non-null lists stay distinct after a round
        /// trip.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);
            if (props != null) {
                helper.SetFlag(1);
            }
            helper.SaveFlags();
            if (props != null) {
                buf.CompactSaveArray(props, false, delegate (TMCustomProperty item, ByteBuffer b)
                {
                    item.CompactSave(b);
                }, false);
            }
        }

        /// <summary>
        /// Reads in CompactSave's order: the flag decides whether an array follows, and each item
        /// is rebuilt by TMCustomProperty's ByteBuffer constructor.
        /// </summary>
        public TMEntryMetadata(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            if (helper.IsFlagSet(1)) {
                props = new List<TMCustomProperty>(buf.CreateAndCompactLoadArray(false, delegate (ByteBuffer b) { return new TMCustomProperty(b); }));
            } else {
                props = null;
            }
            if (helper.GetSkipBytes()) {
                helper.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}
