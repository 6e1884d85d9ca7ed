/*
 * Serializable flat-fee offer made of a price and a task name, preserving unknown XML elements.
 */
using System.Xml;
using System.Xml.Serialization;
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
	public class FakeFlatFee
	{
		public FakePrice Price;
		public string TaskName;

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}
}
