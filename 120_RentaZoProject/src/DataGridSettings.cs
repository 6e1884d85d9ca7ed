/*
 * Stores per-column grid settings keyed by name and makes that dictionary XML-serializable.
 * SerializableDictionary implements IXmlSerializable by hand, writing each entry as a Column
 * element whose PropertyName child wraps the serialized key, followed by the serialized value, and
 * ReadXml expects exactly that layout. DataGridSettings wraps one such dictionary, offering
 * add-or-replace, lookup and a visible-width total. Its public ColumnSettings property lets
 * XmlSerializer read and replace the whole dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using RentaZo.Common.Data;
using DataGridViewColumnSettings = RentaZo.Controls.Application.UserSettings.DataGridViewColumnSettings; // 147's

namespace RentaZo.Project.Legacy
{
    [XmlRootAttribute("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Entries are added to whatever the dictionary already holds, and Dictionary.Add throws
        /// ArgumentException if the XML repeats a key.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer =
            new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer =
            new XmlSerializer(typeof(TValue));

            // An empty wrapper element has no end tag, so after stepping past it there is nothing
            // more to consume.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Column");

                reader.ReadStartElement("PropertyName");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                TValue value = (TValue)valueSerializer.Deserialize(reader);
                this.Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace between Column elements so the loop test sees the wrapper's end
                // tag rather than a text node.
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag; WriteXml writes no wrapper because XmlSerializer
            // writes that element itself around an IXmlSerializable.
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer =
            new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer =
            new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("Column");

                writer.WriteStartElement("PropertyName");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

            }

        }
        #endregion
    }

    [SerializableAttribute]
    public class DataGridSettings
    {
       private SerializableDictionary<string, DataGridViewColumnSettings> columnSettings;
     
        public DataGridSettings()
        {
            columnSettings = new SerializableDictionary<string, DataGridViewColumnSettings>();
        }

        /// <summary>
        /// Same effect as assigning through the dictionary indexer: a new name is added and an
        /// existing one is overwritten.
        /// </summary>
        public void AddOrUpdateColumnSettings(string name, DataGridViewColumnSettings settings)
        { 
            if (!columnSettings.ContainsKey(name))
            {
                columnSettings.Add(name, settings);
                
            }
            else
            {
                columnSettings[name] = settings;
            }
        }

        public DataGridViewColumnSettings GetColumnSettings(string name)
        {
            if (!columnSettings.ContainsKey(name))
            {
                return null;
            }
            else
            {
                return columnSettings[name];
            }
        }

        public int TotalWidth
        {
            get
            {
                int totalWidth = 0;
                foreach (KeyValuePair<string, DataGridViewColumnSettings> keyVal in columnSettings)
                {
                    // Hidden columns add nothing: widths of 100 visible, 50 hidden and 80 visible
                    // give 180.
                    if (keyVal.Value.Visible)
                        totalWidth = totalWidth + keyVal.Value.Width;
                }
                return totalWidth;
            }
        }
        

        public SerializableDictionary<string, DataGridViewColumnSettings> ColumnSettings
        {
            get { return columnSettings; }
            set { columnSettings = value; }
        }
    }
}
