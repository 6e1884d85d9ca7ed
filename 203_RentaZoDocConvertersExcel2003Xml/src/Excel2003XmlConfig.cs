/*
 * Defines the serializable configuration object for the Excel 2003 XML converter, which hands a
 * filter name and XML filter settings to XmlFloodConfigBase.
 */
using System;
using RentaZo.DocConverters.XML;
using System.Xml.Serialization;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.Excel2003Xml
{
    [Serializable()]
    internal class Excel2003XmlConfig : XmlFloodConfigBase
    {
		public Excel2003XmlConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig) { }
		/// <summary>
		/// The parameterless constructor leaves all initialisation to the base type.
		/// </summary>
		public Excel2003XmlConfig() { }
	}
}
