/*
 * Serializable AuthorIT filter configuration that passes its filter name and XML settings to the
 * base.
 */
using System;
using RentaZo.DocConverters.XmlFloodBase;

#nullable enable

namespace RentaZo.DocConverters.AuthorIT
{
	[Serializable]
	class AuthorITConfig : XmlFloodConfigBase
	{
		public AuthorITConfig(string filterName, RentaZo.DocConverters.XML.XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig) { }
		public AuthorITConfig() : base() { }
	}
}
