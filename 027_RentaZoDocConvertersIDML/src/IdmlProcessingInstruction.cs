/*
 * Holds a processing instruction as a target name and data string; WriteToXml hands both to the
 * writer, while ToString builds the same markup by hand.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Bridarix.Utils;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	internal class IdmlProcessingInstruction: IIdmlNode
	{
		#region IIdmlNode Members

		internal string Value { get; private set; }

		internal string Name { get; private set; }

		public IdmlProcessingInstruction(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public override string ToString()
		{
			// Name "pi" with value "a=1" yields <?pi a=1?>; the space is added even when Value is
			// empty.
			return "<?" + Name + " " + Value + "?>";
		}

		public string GetFullXmlValue => ToString();

		public void WriteToXml(XmlTextWriter dest)
		{
			dest.WriteProcessingInstruction(Name, Value);
		}

		public IIdmlNode Clone()
		{
			IdmlProcessingInstruction clone = new IdmlProcessingInstruction(Name, Value);
			return clone;
		}

		public IEnumerable<IIdmlNode> ReorderUFandInterpretedFormatingTags()
		{
			return new List<IIdmlNode> { this };
		}

		#endregion
	}
}
