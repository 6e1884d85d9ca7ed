/*
 * Holds a string that WriteToXml emits as a CDATA section, while ToString and GetFullXmlValue
 * return the bare text without CDATA markers.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	internal class IdmlCDATA : IIdmlNode
	{
		internal string Value { get; private set; }

		internal IdmlCDATA(string value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return Value;
		}

		public string GetFullXmlValue => ToString();

		public void WriteToXml(XmlTextWriter dest)
		{
			dest.WriteCData(Value);
		}

		public IIdmlNode Clone()
		{
			var clone = new IdmlCDATA(Value);
			return clone;
		}

		public IEnumerable<IIdmlNode> ReorderUFandInterpretedFormatingTags()
		{
			// Reordering returns this node alone, unchanged, in a one-item list.
			return new List<IIdmlNode> { this };
		}
	}
}
