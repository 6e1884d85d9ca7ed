/*
 * Represents one named, typed custom field value on a TM entry and moves it between memory, XML
 * and the compact binary format. The value-taking constructor checks the object against the
 * declared type: Date must hold DateTime, Integer int, PickListMultiple List<string>, and
 * PickListSingle and PlainText string. WriteXml emits the name, the type and then the value, and
 * ReadXml rebuilds the property through that same checking constructor. CompactSave and the
 * ByteBuffer constructor write and read the name, the numeric type and a type-specific value in
 * the same order.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMCustomProperty : ICompactSerializable
    {
        public readonly TMPropertyTypes PropertyType;
        public readonly string Name;
        /// <summary>
        /// Boxed value whose runtime type follows PropertyType. It is null only when the
        /// name-and-type constructor was used.
        /// </summary>
        public readonly object Value;

        /// <summary>
        /// Element names shared by WriteXml and ReadXml. Renaming one stops ReadXml from
        /// recognising XML written with the old name.
        /// </summary>
        public const string XmlTag_Root = "TMCustomProperty";
        public const string XmlTag_Name = "FieldName";
        public const string XmlTag_PropertyType = "PropertyType";
        public const string XmlTag_Value = "Value";

        public TMCustomProperty(TMPropertyTypes propertyType, string name, object value)
        {
            PropertyType = propertyType;
            Name = name;
            this.Value = value;
            // Runs after both fields are set because checkValueType reads PropertyType and Value.
            // A mismatch throws ArgumentException, so no object is returned.
            checkValueType();
        }

        /// <summary>
        /// Skips the type check and leaves Value null. ValueAsString then throws for this property,
        /// and WriteXml leaves out its Value element.
        /// </summary>
        public TMCustomProperty(TMPropertyTypes propertyType, string name)
        {
            this.PropertyType = propertyType;
            this.Name = name;
            this.Value = null;
        }

        public string ValueAsString()
        {
            if (Value == null) {
                throw new InvalidOperationException("The custom property value is null. Do not use the constructor that does not provide the value!");
            }
            // DateTime.ToString and int.ToString use the current culture, so the text can differ
            // between machines.
            if (PropertyType == TMPropertyTypes.Date) {
                return ((DateTime)Value).ToString();
            }
            else if (PropertyType == TMPropertyTypes.Integer) {
                return ((int)Value).ToString();
            }
            else if (PropertyType == TMPropertyTypes.PickListMultiple) {
                // Joins the items with '|' and adds no trailing separator. For example, the items
                // a, b and c give "a|b|c", and an empty list gives an empty string.
                string result = "";
                List<string> list = (List<string>)Value;
                for (int i = 0; i != list.Count; i++) {
                    if (i > 0) result += '|';
                    result += list[i];
                }
                return result;
            }
            else if (PropertyType == TMPropertyTypes.PickListSingle || PropertyType == TMPropertyTypes.PlainText) {
                return (string)Value;
            }
            else {
                // Reached only for a type value outside the five that are handled.
                return "???";
            }
        }

        /// <summary>
        /// Each of the five types accepts exactly one runtime type. Any other enum value throws
        /// InvalidProgramException, so a new type must be added here before it can be constructed
        /// with a value.
        /// </summary>
        private void checkValueType()
        {
            switch (PropertyType) {
                case TMPropertyTypes.Date:
                    if (!(Value is DateTime)) {
                        throw new ArgumentException("Value of Date property must be DateTime");
                    }
                    break;
                case TMPropertyTypes.Integer:
                    if (!(Value is int)) {
                        throw new ArgumentException("Value of Integer property must be int");
                    }
                    break;
                case TMPropertyTypes.PickListMultiple:
                    if (!(Value is List<string>)) {
                        throw new ArgumentException("Value of PickListMultiple property must be List<string>");
                    }
                    break;
                case TMPropertyTypes.PickListSingle:
                    if (!(Value is string)) {
                        throw new ArgumentException("Value of PickListSingle property must be string");
                    }
                    break;
                case TMPropertyTypes.PlainText:
                    if (!(Value is string)) {
                        throw new ArgumentException("Value of PlainText property must be string");
                    }
                    break;
                default:
                    throw new InvalidProgramException("Unhandled property type: " + PropertyType);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // the order of the nodes is important during deserialization!
            writer.WriteStartElement(XmlTag_Root);
            writer.WriteStartElement(XmlTag_Name);
            writer.WriteString(Name);
            writer.WriteEndElement();
            writer.WriteStartElement(XmlTag_PropertyType);
            writer.WriteString(PropertyType.ToString());
            writer.WriteEndElement();
            if (Value != null) {
                writer.WriteStartElement(XmlTag_Value);
                Metadata.TMCustomPropertyXmlHelper.WriteObjectToXml(writer, Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the reader on or inside a TMCustomProperty element and reads until that
        /// element's end tag. It picks up the three children by name in any order, except that
        /// PropertyType must come before Value, because the type decides how the value is parsed.
        /// </summary>
        public static TMCustomProperty ReadXml(XmlReader reader)
        {
            TMPropertyTypes? propType = null;
            string propName = null;
            object propValue = null;

            while (!(reader.Name == XmlTag_Root && reader.NodeType == XmlNodeType.EndElement)) {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == XmlTag_PropertyType)) {
                    // Steps onto the text node so that reader.Value holds the element's text.
                    // Enum.Parse throws if that text is not a TMPropertyTypes name.
                    reader.Read();
                    propType = (TMPropertyTypes)Enum.Parse(typeof(TMPropertyTypes), reader.Value);
                }
                else if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == XmlTag_Name)) {
                    reader.Read();
                    propName = reader.Value;
                }
                else if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == XmlTag_Value)) {
                    if (propType == null) {
                        throw new ApplicationException("The property type should be the first otherwise don't know which type to load.");
                    }

                    // A Value element with no content, whether written as a self-closing tag or as
                    // a start tag followed directly by its end tag, yields the empty string
                    // instead of a parsed object.
                    bool emptyValue = reader.IsEmptyElement;
                    if (!emptyValue) reader.Read();
                    if (emptyValue || reader.NodeType == XmlNodeType.EndElement) {
                        propValue = "";
                    } else {
                        propValue = Metadata.TMCustomPropertyXmlHelper.ReadObjectFromXml(reader,
                        TMFilterChecks.PropertyTypeToDataType(propType.Value),
                        XmlTag_Value);
                    }
                }
                // Each pass advances one node, so the loop stops on the TMCustomProperty end tag
                // without moving past it.
                reader.Read();
            }
            // Name and type are required. If no Value element was found, propValue stays null, and
            // the checking constructor rejects null for every type.
            if (propType == null || propName == null) {
                throw new ApplicationException("Syntax error in parsing xml.");
            }
            return new TMCustomProperty(propType.Value, propName, propValue);
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Saves an empty flag set, then the name, the type as a compact number, and the value in
        /// the form its type calls for. Each cast relies on the check made at construction.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);
            helper.SaveFlags();
            buf.WriteString(Name);
            buf.WriteCompactNumber((int)PropertyType);
            switch (PropertyType) {
                case TMPropertyTypes.PlainText:
                case TMPropertyTypes.PickListSingle:
                    buf.WriteString((string)Value);
                    break;
                case TMPropertyTypes.Integer:
                    buf.WriteInt((int)Value);
                    break;
                case TMPropertyTypes.Date:
                    buf.WriteDateTime((DateTime)Value);
                    break;
                case TMPropertyTypes.PickListMultiple:
                    buf.CompactSaveArray((List<string>)(List<string>)Value);
                    break;
                default:
                    throw new NotImplementedException("Undefined serialization");
            }
        }

        /// <summary>
        /// Reads fields in CompactSave's order, and the type read decides how the value is decoded.
        /// PickListMultiple is rebuilt as a List&lt;string&gt;, so the loaded value still has the
        /// runtime type checkValueType requires.
        /// </summary>
        public TMCustomProperty(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            Name = buf.ReadString();
            PropertyType = (TMPropertyTypes)buf.ReadCompactNumber();
            switch (PropertyType) {
                case TMPropertyTypes.PlainText:
                case TMPropertyTypes.PickListSingle:
                    Value = buf.ReadString();
                    break;
                case TMPropertyTypes.Integer:
                    Value = buf.ReadInt();
                    break;
                case TMPropertyTypes.Date:
                    Value = buf.ReadDateTime();
                    break;
                case TMPropertyTypes.PickListMultiple:
                    List<string> listvalue = new List<string>();
                    listvalue.AddRange(buf.CreateAndCompactLoadArrayString());
                    Value = listvalue;
                    break;
                default:
                    throw new NotImplementedException("Undefined serialization");
            }

            // Any bytes left in a reported skip region are passed over, not read.
            if (helper.GetSkipBytes()) {
                helper.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}
