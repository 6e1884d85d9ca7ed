using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy XML filter configuration as a document's commonConfiguration (the binder maps
	/// RentaZo.DocConverters.XML.XMLFilterConfiguration here). Written: no part holds the old XMLFilterConfiguration,
	/// so its own stored fields are known from nowhere; like LegacyConverterConfig it holds the common
	/// configuration's part only.
	/// </summary>
	[Serializable]
	class LegacyXMLFilterConfiguration : DocumentConverterConfigurationBase
	{
		public LegacyXMLFilterConfiguration()
			: base(false, false, false)
		{
		}
	}
}
