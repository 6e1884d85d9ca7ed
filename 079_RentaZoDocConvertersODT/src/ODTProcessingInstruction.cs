/*
 * Processing-instruction node of the ODT node tree: ToString and GetFullXmlValue give the markup
 * text, WriteToXml emits it through the writer, Clone copies both strings, and reordering yields
 * this node alone.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTProcessingInstruction : IODTNode
	{
		internal string Value { get; private set; }

		//Not including "<?"
		internal string Name { get; private set; }
		
		public ODTProcessingInstruction(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}

		public override string ToString()
		{
			// Name a with Value b gives <?a b?>; the space is inserted even when Value is empty.
			return "<?" + Name + " " + Value + "?>";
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
			dest.WriteProcessingInstruction(Name, Value);

		}


		public IODTNode Clone()
		{
			ODTProcessingInstruction clone = new ODTProcessingInstruction(this.Name, this.Value);
			return clone;
		}


		public IEnumerable<IODTNode> ReorderUFandInterpretedFormatingTags() 
		{
			return new List<IODTNode>() { this };
		}
	}
}
