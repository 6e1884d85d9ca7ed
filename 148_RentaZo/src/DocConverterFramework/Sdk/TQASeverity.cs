/*
 * Reads one assessment severity from a Severity XML element, chaining to the parameterless
 * constructor for defaults and then filling Id, Name and Order from matching child elements.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class TQASeverity
    {
		public readonly Guid Id;
		public readonly string Name;
		public readonly int Order;

		public TQASeverity()
		{
			this.Id = new Guid();
			this.Name = string.Empty;
			this.Order = 0;
		}

		public TQASeverity(XmlElement severityEl) : this()
		{
			if (severityEl.LocalName != "Severity")
			{
				throw new Exception("Wrong element, cannot read assessment severity!");
			}
			// Children with other names are skipped; malformed Id or Order text makes the Guid
			// constructor or int.Parse throw.
			foreach (XmlElement element in severityEl.ChildNodes)
			{
				switch (element.LocalName)
				{
				case "Id":
					this.Id = new Guid(element.InnerText);
					break;
				case "Name":
					this.Name = element.InnerText;
					break;
				case "Order":
					this.Order = int.Parse(element.InnerText);
					break;
				}
			}
		}
	}
}
