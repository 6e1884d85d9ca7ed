// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.PDFPlainText;

[assembly: Converter(PDFPlainTextConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter",
    SupportedFiles = "*.pdf", FilterConfigType = typeof(PDFPlainTextConverterConfig))]
