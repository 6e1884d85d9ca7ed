/*
 * Holds one column's saved Id, width and visibility for XML serialization. The empty constructor
 * serves XmlSerializer, and XmlAnyElement keeps unknown elements so they survive a read and write
 * round trip.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.WPF.Common
{
    [XmlType("ListViewColumnSetting")]
    public class GridViewColumnSettings
    {
        public string Id;
        public double Width;
        public bool IsVisible;

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public GridViewColumnSettings()
        {
        }

        public GridViewColumnSettings(string id, double width, bool isVisible)
        {
            Id = id;
            Width = width;
            IsVisible = isVisible;
        }
    }
}
