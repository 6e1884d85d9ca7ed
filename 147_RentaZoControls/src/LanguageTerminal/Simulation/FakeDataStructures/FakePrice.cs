/*
 * Serializable amount with its currency code text, preserving unknown XML elements on round trip.
 */
using System.Xml;
using System.Xml.Serialization;
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
	public class FakePrice
	{
		public decimal Amount;
		public string Currency;

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}

}
