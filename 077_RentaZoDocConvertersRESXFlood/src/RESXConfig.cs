/*
 * Carries RESX filter settings by passing a filter name and XML configuration unchanged to the
 * base config.
 */
using System;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.RESXFlood
{
	[Serializable]
	public class RESXConfig : XmlFloodConfigBase
	{
		public RESXConfig( string filterName, XmlFilterConfiguration_v2 xmlconfig ) : base( filterName, xmlconfig ) { }
		public RESXConfig() { }
	}
}
