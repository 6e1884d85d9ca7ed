/*
 * Root of the serialized task list; XmlAnyElement keeps unknown elements across a load and save.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData.TransPDF
{
	public class TransPDFTaskStore
	{
		public List<TransPDFTask> Tasks { get; set; } = new List<TransPDFTask>();

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}
}
