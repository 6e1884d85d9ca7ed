// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it. No file extension: its files are .xml, which stay the XML filter's; an Excel 2003 XML file is imported by choosing this filter.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Excel2003Xml;

[assembly: Converter(Excel2003XmlConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter",
    SupportedFiles = "", FilterConfigType = typeof(Excel2003XmlConfig))]
