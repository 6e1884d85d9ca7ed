/*
 * Holds one saved grid column's name and width as XML attributes; the empty constructor lets
 * XmlSerializer create instances.
 */
using System.Xml.Serialization;

namespace RentaZo.Networking.Client.Security
{
	public partial class UserGridLayout
	{
		[XmlType]
		public class Column
		{
			[XmlAttribute]
			public string Name { get; set; }

			[XmlAttribute]
			public int Width { get; set; }

			public Column()
			{
			}

			public Column(string name, int width)
			{
				Name = name;
				Width = width;
			}
		}
	}
}
