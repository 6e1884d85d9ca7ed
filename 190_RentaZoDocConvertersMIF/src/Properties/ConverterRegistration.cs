// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
// The factory offers the MIF2 filter first for *.mif; this one is picked by its configuration.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MIF;

[assembly: Converter(MifConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MIF.MifConverter",
    SupportedFiles = "*.mif", FilterConfigType = typeof(MifConverterConfiguration))]
