// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Typo3;

[assembly: Converter(Typo3Converter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.Typo3.Typo3Converter",
    SupportedFiles = "*.xml", FilterConfigType = typeof(Type3Config))]
