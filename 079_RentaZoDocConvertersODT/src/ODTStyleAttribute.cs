using System;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTStyleAttribute
	{
		// The namespace prefix of the attribute is prepended to its name: 'style_name'.
		internal string Value{get;set;}

		internal string Name { get; private set; }

		public ODTStyleAttribute(string name, string value)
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
