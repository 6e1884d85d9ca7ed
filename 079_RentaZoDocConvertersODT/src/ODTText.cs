/*
 * Text node of the ODT node tree: ToString and GetFullXmlValue return the raw string, WriteToXml
 * writes it as escaped element text, Clone makes a new node with the same value, and reordering
 * yields itself alone.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTText: IODTNode
	{
		internal string Value{get;set;}

		internal ODTText(string value)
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
			dest.WriteString(Value);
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
