// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.DOCX;

[assembly: Converter(DOCXConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.DOCX.DOCXConverter",
    SupportedFiles = "*.docx;*.docm;*.dotx;*.dotm", FilterConfigType = typeof(DOCXConverterConfiguration))]
