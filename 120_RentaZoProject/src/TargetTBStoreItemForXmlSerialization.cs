using System;
using System.Xml;

using System.Xml.Serialization;

namespace RentaZo.Project
{
	/// <summary>
	/// The target TB store object stored in the project database: describes a collection of term bases to be used for a given language.
	/// </summary>
	public class TargetTBStoreItemForXmlSerialization
	{
        // Support for forward-compatible deserialization
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        // Visible members

        public string TargetLanguage;
		/// <summary>
		/// Each guid refers to a term base used for TargetLanguage. The array order is kept exactly
		/// as written to XML.
		/// </summary>
		public Guid[] TermBases; 
	}
}
