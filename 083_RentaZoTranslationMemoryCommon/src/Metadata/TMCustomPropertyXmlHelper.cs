using System;
using System.Collections.Generic;
using System.Xml;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common.Metadata
{
    /// <summary>
    /// Helpers for reading/writing TMCustomProperty data.
    /// </summary>
    public static class TMCustomPropertyXmlHelper
    {
        /// <summary>
        /// Writes the object to XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        public static void WriteObjectToXml(XmlWriter writer, object value)
        {
            // A list is written as one Item element per string; ReadObjectFromXml collects these
            // until the parent end tag.
            if (value is List<string>)
            {
                foreach (string oneValue in (List<string>)value)
                {
                    writer.WriteStartElement("Item");
                    writer.WriteString(oneValue);
                    writer.WriteEndElement();
                }
            }
            else if (value is DateTime)
            {
                // Only Unspecified values are accepted, so that the round trip through the "o"
                // format adds no offset or Z suffix.
                if (((DateTime)value).Kind != DateTimeKind.Unspecified)
                {
                    throw new Exception("DateTime property value is expected to be of 'Unspecified' kind, not 'Local' or 'UTC'.");
                }
                writer.WriteString(((DateTime)value).ToString("o"));
            }
            else
            {
                // Any other type is written with ToString, but ReadObjectFromXml reads back only
                // string, List<string>, int and DateTime.
                writer.WriteString(value.ToString());
            }
        }

        /// <summary>
        /// Reads the object from XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="expectedType">The type of the data object we want to read from the XML.</param>
        /// <param name="parentNodeName">Name of the parent node.</param>
        /// <returns>The object read.</returns>
        public static object ReadObjectFromXml(XmlReader reader, Type expectedType, string parentNodeName)
        {
            if (expectedType == typeof(string))
            {
                // An empty string leaves the reader on the parent's end tag instead of a text
                // node.
                if (reader.NodeType == XmlNodeType.EndElement) // maybe its an emtpy string...
                {
                    return ""; // happens that we serialize empty string this way
                }
                else if (reader.NodeType != XmlNodeType.Text) // if there is no content, but it is an empty element
                {
                    throw new ApplicationException("The reader should be on the value.");
                }
                return reader.ReadContentAsString();
            }
            else if (expectedType == typeof(List<string>))
            {
                List<string> stringList = new List<string>();
                // Stops only at the end tag named parentNodeName, so a wrong name or a truncated
                // document can read past the value.
                while (reader.NodeType != XmlNodeType.EndElement || (reader.Name != parentNodeName))
                {
                    if (reader.NodeType == XmlNodeType.Element &&
                        reader.Name == "Item")
                    {
                        stringList.Add(reader.ReadElementContentAsString());
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                return stringList;
            }
            else if (expectedType == typeof(int))
            {
                if (reader.NodeType != XmlNodeType.Text) // if there is no content, but it is an empty element
                {
                    throw new ApplicationException("The reader should be on the value.");
                }
                return reader.ReadContentAsInt();
            }
            else if (expectedType == typeof(DateTime))
            {
                if (reader.NodeType != XmlNodeType.Text) // if there is no content, but it is an empty element
                {
                    throw new ApplicationException("The reader should be on the value.");
                }
                string dateTimeString = reader.ReadContentAsString();
                // A trailing Z is removed, so a UTC-written value keeps its clock time and loses
                // its UTC meaning.
                if (dateTimeString.EndsWith("Z"))
                {
                    // trim away the Z: the DateTime should be of 'Unspecified' kind
                    dateTimeString = dateTimeString.Substring(0, dateTimeString.Length - 1);
                }
                // Parsing depends on the current culture, but "o" output parses the same way in
                // any culture.
                DateTime parsedDateTime = DateTime.Parse(dateTimeString);
                // The value is rebuilt from its ticks so the result is always Unspecified kind,
                // whatever Parse returned.
                DateTime toReturn = new DateTime(parsedDateTime.Ticks, DateTimeKind.Unspecified);
                return toReturn;
            }
            else
            {
                throw new NotImplementedException("This data type is not implemented.");
            }
        }
    }
}
