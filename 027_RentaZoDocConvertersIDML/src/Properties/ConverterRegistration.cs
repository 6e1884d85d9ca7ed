// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.IDML;

[assembly: Converter(IdmlConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.IDML.IdmlConverter",
    SupportedFiles = "*.idml", FilterConfigType = typeof(IdmlConverterConfiguration))]
