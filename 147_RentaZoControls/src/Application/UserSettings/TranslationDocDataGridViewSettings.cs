/*
 * Captures a DataGridView's column layout and sort state in an XML-serializable object.
 * GetSettingsFromDataGridView walks every column and records one column entry per column. It takes
 * the sort column and direction from whichever header shows a sort glyph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings
{
    public class TranslationDocDataGridViewSettings
    {
        /// <summary>
        /// Unknown XML elements are kept here, so they survive a load and save round trip.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public List<TranslationDocDataGridViewColumnSettings> ColumnSettings { get; set; }

        public string SortDataPropertyName { get; set; }

        public SortOrder SortOrder { get; set; }

        public TranslationDocDataGridViewSettings()
        { }

        public TranslationDocDataGridViewSettings(List<TranslationDocDataGridViewColumnSettings> columnSettings, string sortDataPropertyName, SortOrder sortOrder)
        {
            ColumnSettings = columnSettings;
            SortDataPropertyName = sortDataPropertyName;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// A null dataGridView throws when its Columns are read.
        /// </summary>
        public static TranslationDocDataGridViewSettings GetSettingsFromDataGridView(DataGridView dataGridView)
        {
            TranslationDocDataGridViewSettings settings = new TranslationDocDataGridViewSettings();
            settings.ColumnSettings = new List<TranslationDocDataGridViewColumnSettings>();
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                settings.ColumnSettings.Add(new TranslationDocDataGridViewColumnSettings(column.Index, column.DisplayIndex, column.Visible, column.Width));

                // If several headers show a glyph, the last one in Columns order wins. If none do,
                // SortDataPropertyName stays null and SortOrder stays None, its default value.
                if (column.HeaderCell.SortGlyphDirection != SortOrder.None)
                {
                    // The sort column is stored by DataPropertyName, so an unbound column records
                    // an empty name.
                    settings.SortDataPropertyName = column.DataPropertyName;
                    settings.SortOrder = column.HeaderCell.SortGlyphDirection;
                }
            }

            return settings;
        }
    }
}
