// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it. No *.xml: plain .xml files stay the XML filter's; a DITA .xml is imported by choosing this filter.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.DITA;

[assembly: Converter(DITAConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.DITA.DITAConverter",
    SupportedFiles = "*.dita;*.ditamap;*.bookmap", FilterConfigType = typeof(DITAConfiguration))]
