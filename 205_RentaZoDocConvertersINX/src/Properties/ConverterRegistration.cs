// The filter's registration, written from its callers (no part holds it): DocumentConverterFactory (082) finds filters by
// this attribute on the RentaZo.DocConverters.*.dll files beside it, and a configuration's ConverterName reads it.
// The settings UI (140) reads the configuration's lists of invisible master pages and layers.
using System.Runtime.CompilerServices;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.INX;

[assembly: Converter(InxConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.INX.InxConverter",
    SupportedFiles = "*.inx", FilterConfigType = typeof(InxConverterConfiguration))]
[assembly: InternalsVisibleTo("RentaZo.DocConverters.INX.UI")]
