/*
 * Holds a grid's saved layout: per-column display index, visibility and width keyed by
 * DataPropertyName, the sorted column and direction, and the product version, edition and PM flag
 * they were saved with. GetSettingsFromDataGridView rebuilds the column and sort values from a
 * live DataGridView. The nested dictionary implements IXmlSerializable so the column map can be
 * written and read with XmlSerializer. VersionIsCompatible compares the stored version with the
 * running one.
 */
using RentaZo.Activator.Common;
using static RentaZo.Activator.Common.Edition;
using RentaZo.Controls.Application.UserSettings;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RentaZo.Controls.Grids
{
    public class DataGridSettings
    {
        /// <summary>
        /// XML shape per entry is Column, containing PropertyName wrapping the serialized key,
        /// followed by the serialized value; the enclosing element is written by the caller, while
        /// ReadXml consumes it.
        /// </summary>
        [XmlRoot("dictionary")]
        public class CompatSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
        {
            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(System.Xml.XmlReader reader)
            {
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

                // An empty element such as an empty dictionary element has no children and no
                // separate end tag, so after reading it there is nothing left to consume.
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
                    // base.Add throws on a duplicate key, so XML with two Column entries for the
                    // same property name fails to load.
                    base.Add(key, value);

                    reader.ReadEndElement();
                    // Skips whitespace between Column elements so the loop sees the next element
                    // or the closing tag.
                    reader.MoveToContent();
                }

                reader.ReadEndElement(); // must have been Dictionary
            }

            public void WriteXml(System.Xml.XmlWriter writer)
            {
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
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
        }

        //Compatibility DataGridSettings
        private CompatSerializableDictionary<string, DataGridViewColumnSettings> columnSettings;
        private RentaZoVersion version;
        private EditionTypes edition;
        private bool userIsPM = false;

        private string sortDataPropertyName;
        private SortOrder sortOrder;

        /// <summary>
        /// The parameterless constructor is needed by XmlSerializer and leaves the version unset,
        /// which makes VersionIsCompatible return false until Version is assigned.
        /// </summary>
        public DataGridSettings()
        {
            columnSettings = new CompatSerializableDictionary<string, DataGridViewColumnSettings>();
        }

        public DataGridSettings(RentaZoVersion actualProductVersion, EditionTypes actualEdition, bool userIsPM)
            : this()
        {
            version = actualProductVersion;
            this.edition = actualEdition;
            this.userIsPM = userIsPM;
        }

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
            // Returns null for columns without saved settings, so callers must handle new columns.
            return columnSettings.ContainsKey(name) ? columnSettings[name] : null;
        }

        /// <summary>
        /// Sums widths of visible columns only; example: widths 100 visible, 50 hidden, 80 visible
        /// give 180.
        /// </summary>
        public int TotalWidth
        {
            get
            {
                int totalWidth = 0;
                foreach (var s in columnSettings)
                {
                    if (s.Value.Visible)
                    {
                        totalWidth += s.Value.Width;
                    }
                }
                return totalWidth;
            }
        }
        public RentaZoVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        public EditionTypes Edition
        {
            get { return this.edition; }
            set { this.edition = value; }
        }

        public bool UserIsPM
        {
            get { return userIsPM; }
            set { userIsPM = value; }
        }

        /// <summary>
        /// True only when a version is stored and it is neither point-version-less nor
        /// point-version-greater than the given one.
        /// </summary>
        public bool VersionIsCompatible(RentaZoVersion actualProductVersion)
        {
            if (ReferenceEquals(version, null))
            {
                return false;
            }
            if (version.IsPointVersionLessThan(actualProductVersion))
            {
                return false;
            }
            if (version.IsPointVersionGratherThan(actualProductVersion))
            {
                return false;
            }
            return true;
        }

        public CompatSerializableDictionary<string, DataGridViewColumnSettings> ColumnSettings
        {
            get { return this.columnSettings; }
            set { this.columnSettings = value; }
        }

        public string SortDataPropertyName
        {
            get { return sortDataPropertyName; }
            set { sortDataPropertyName = value; }
        }

        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        public void GetSettingsFromDataGridView(DataGridView dataGridView)
        {
            // A fresh dictionary replaces the old one, so columns no longer in the grid are
            // dropped.
            columnSettings = new CompatSerializableDictionary<string, DataGridViewColumnSettings>();

            SortDataPropertyName = "";
            SortOrder = SortOrder.None;

            foreach (DataGridViewColumn dataViewColumn in dataGridView.Columns)
            {
                // Columns sharing a DataPropertyName, including several with an empty one,
                // collapse into one entry, and the last column enumerated wins.
                AddOrUpdateColumnSettings(
                    dataViewColumn.DataPropertyName,
                    new DataGridViewColumnSettings(
                        dataViewColumn.DisplayIndex,
                        dataViewColumn.Visible,
                        dataViewColumn.Width));

                // If more than one header shows a sort glyph, the last such column is stored; with
                // none, the empty name and SortOrder.None set above remain.
                if (dataViewColumn.HeaderCell.SortGlyphDirection != SortOrder.None)
                {
                    SortDataPropertyName = dataViewColumn.DataPropertyName;
                    SortOrder = dataViewColumn.HeaderCell.SortGlyphDirection;
                }
            }
        }
    }
}
