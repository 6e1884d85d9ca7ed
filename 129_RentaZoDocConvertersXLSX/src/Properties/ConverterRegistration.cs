// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLSX;

[assembly: Converter(XLSXConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.XLSX.XLSXConverter",
    SupportedFiles = "*.xlsx;*.xlsm", FilterConfigType = typeof(XLSXConverterConfiguration))]
