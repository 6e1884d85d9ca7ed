/*
 * Holds the Typo3 filter's settings by handing a filter name and XML filter configuration to the
 * shared flood configuration base.
 */
using RentaZo.DocConverters.XmlFloodBase;
using System;

namespace RentaZo.DocConverters.Typo3
{
	[Serializable]
	class Type3Config : XmlFloodConfigBase
	{
		public Type3Config(string filterName, RentaZo.DocConverters.XML.XmlFilterConfiguration_v2 xmlconfig)
			: base(filterName, xmlconfig)
		{
		}

		public Type3Config()
		{ }
	}
}
