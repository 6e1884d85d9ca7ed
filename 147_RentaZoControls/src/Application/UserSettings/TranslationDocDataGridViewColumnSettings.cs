/*
 * Holds one grid column's saved layout: its index in the column collection, its on-screen display
 * order, its visibility and its width.
 */
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings
{
    public class TranslationDocDataGridViewColumnSettings
    {
        /// <summary>
        /// During XML deserialization, XmlAnyElement collects child elements this class does not
        /// define, and writes them back on save.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public int ColumnIndex { get; set; }

        public int DisplayIndex { get; set; }

        public bool Visible { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public TranslationDocDataGridViewColumnSettings()
        { }

        public TranslationDocDataGridViewColumnSettings(int columnIndex, int displayIndex, bool visible, int width)
        {
            ColumnIndex = columnIndex;
            DisplayIndex = displayIndex;
            Visible = visible;
            Width = width;
        }
    }
}
