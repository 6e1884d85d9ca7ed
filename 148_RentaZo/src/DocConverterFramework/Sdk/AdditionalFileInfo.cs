using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Additional information about the converted file.
	/// <remarks>E.g. the XML doctype declaration in XML files.</remarks>
	/// </summary>
	public class AdditionalFileInfo
	{
		/// <summary>
		/// Name of the tag root.
		/// </summary>
		public string XmlRootTagName;
		/// <summary>
		/// Definition of the tagroot.
		/// </summary>
		public string XmlDoctypeDefinition;
		/// <summary>
		/// List of all namespaces in file.
		/// </summary>
		public List<string> XmlNamespacesInFile;
	}
}
