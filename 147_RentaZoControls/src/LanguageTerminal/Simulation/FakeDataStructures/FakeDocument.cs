/*
 * Serializable record of a simulated document's word and character counts and their weighted
 * forms; unknown XML elements are preserved in __forwardCompatibleElements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using IXmlSerializable = System.Xml.Serialization.IXmlSerializable;
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
	public class FakeDocument
	{
		public long CharacterCount;
		public Guid Id;
		public string Name;
		public decimal WeightedCharacterCount;
		public decimal WeightedWordCount;
		public long WordCount;

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}
}
