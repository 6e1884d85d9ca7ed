// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.PlainText names the class).
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.PlainText;

[assembly: Converter(PlainTextConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.PlainText.PlainTextConverter",
    SupportedFiles = "*.txt", FilterConfigType = typeof(PlainTextFilterConfiguration))]
