// The filter's registration (in no part): DocumentConverterFactory (082) finds filters by this attribute on the
// RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.FreeMind;

[assembly: Converter(FreeMindConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.FreeMind.FreeMindConverter",
    SupportedFiles = "*.mm", FilterConfigType = typeof(FreeMindConfig))]
