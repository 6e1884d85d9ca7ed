/*
 * XML-serializable record of a list column's id, width and visibility; XmlAnyElement keeps unknown
 * elements for writing back. The empty constructor is there for deserialization.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.WPF.Common
{
	public class ListViewColumnSetting
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public string Id;
		public double Width;
		public bool IsVisible;

		public ListViewColumnSetting()
		{
		}

		public ListViewColumnSetting(string id, double width, bool isVisible)
		{
			this.Id = id;
			this.Width = width;
			this.IsVisible = isVisible;
		}
	}
}
