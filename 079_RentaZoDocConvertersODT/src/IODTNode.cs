using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.ODT
{
	/// <summary>
	/// Common contract for the linear content nodes: serialise, clone and reorder.
	/// </summary>
	internal interface IODTNode
	{
		string GetFullXmlValue { get; }

		void WriteToXml(XmlTextWriter dest);

		IODTNode Clone();

		/// <summary>
		/// If the element is a processing instruction, a text or an opentag,then it returns itself in a list
		/// If the element is a closetag it returns the opentag which is already in the list and itself in reversed order
		/// </summary>
		/// <returns></returns>
		IEnumerable<IODTNode> ReorderUFandInterpretedFormatingTags();
	}
}
