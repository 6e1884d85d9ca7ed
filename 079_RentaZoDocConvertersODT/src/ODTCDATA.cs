/*
 * CDATA node of the ODT node tree: ToString and GetFullXmlValue return the raw value, WriteToXml
 * emits it as a CDATA section, and reordering yields this node alone in a list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTCDATA : IODTNode
	{
		internal string Value{get;private set;}

		internal ODTCDATA(string value)
		{
			this.Value = value;
		}

		public override string ToString()
		{
			return Value;			
		}

		public string GetFullXmlValue
		{
			get
			{
				return this.ToString();
			}
		}

		public void WriteToXml(System.Xml.XmlTextWriter dest)
		{
			dest.WriteCData(Value);
		}


		public IODTNode Clone()
		{
			ODTText clone = new ODTText(this.Value);
			return clone;
		}


		public IEnumerable<IODTNode> ReorderUFandInterpretedFormatingTags() 
		{
			return new List<IODTNode>() { this };
		}
	}
}
