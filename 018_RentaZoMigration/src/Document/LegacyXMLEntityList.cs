using System;
using System.Collections;
using System.Xml.Serialization;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy copy of the XML filter's entity list, as the binary formatter stored it (the binder maps
	/// RentaZo.DocConverters.XML.XMLEntityList here); the same field as the current XMLEntityList. Written:
	/// no part holds the legacy copy.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(LegacyXMLEntity))]
	class LegacyXMLEntityList
	{
		public ArrayList entities;
	}
}
