/*
 * Name/value pair whose ToString renders attribute text, e.g. Name a and Value b give a="b".
 */
using System;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTAttribute
	{
		internal string Value{get;set;}

		internal string Name { get; private set; }

		public ODTAttribute(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}

		public override string ToString()
		{
			return Name + "=\"" + Value + "\"";
		}
	}
}
