// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MIF2;

[assembly: Converter(MIF2Converter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MIF2.MIF2Converter",
    SupportedFiles = "*.mif", FilterConfigType = typeof(MIF2Config))]
