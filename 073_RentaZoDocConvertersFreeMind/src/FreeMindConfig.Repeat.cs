using System;
using System.Xml.Serialization;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.FreeMind
{
	/// <summary>
	/// document converter "FreeMind" configuration of the flood-based XML filter
	/// </summary>
	[Serializable]
	class FreeMindConfig : XmlFloodConfigBase
	{
		/// <summary>
		/// Passes the filter name and XML settings straight to the flood-based base configuration;
		/// this type adds no settings of its own.
		/// </summary>
		public FreeMindConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig)
			: base(filterName, xmlconfig)
		{
		}

		/// <summary>
		/// Parameterless constructor, as XML serialization needs one to rebuild the configuration.
		/// </summary>
		public FreeMindConfig()
		{
		}
	}
}
