// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.StarTransit;

[assembly: Converter(TransitConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.StarTransit.TransitConverter",
    SupportedFiles = "*.pxf;*.ppf", IsBilingual = TransitConverter.IsBilingualConst, FilterConfigType = typeof(TransitConverterConfig))]
