/*
 * Holds settings for the FreeMind filter without adding members to its base; one constructor
 * passes the filter name and XML configuration up.
 */
using RentaZo.DocConverters.XmlFloodBase;
using System;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.FreeMind
{
	[Serializable]
	internal class FreeMindConfig : XmlFloodConfigBase
	{
		public FreeMindConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig)
		{

		}

		public FreeMindConfig()
		{
		}
	}
}
