using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
	// This class is to help make some code reused between elements which cannot use common inheritance otherwise
	public class IdmlElementServices
	{
		internal static void WriteToXML(XmlTextWriter destination, string name, List<IdmlAttribute> attributes, List<IIdmlNode> children, IIdmlNode objectExportOption, bool isEmpty)
		{
			destination.WriteStartElement(name);

			// Attributes have to be written before any child content, because the writer cannot
			// add attributes once content has started.
			foreach (var attribute in attributes)
				destination.WriteAttributeString(attribute.Name, attribute.Value);

			foreach (var child in children)
				child.WriteToXml(destination);

			if (objectExportOption != null)
				objectExportOption.WriteToXml(destination);

			// WriteEndElement gives a self-closing tag only when no content was written.
			// WriteFullEndElement always writes a separate end tag.
			if (isEmpty)
				destination.WriteEndElement();
			else
				destination.WriteFullEndElement();
		}
	}
}
