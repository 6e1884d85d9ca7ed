// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.XliffDoc names the class), and a configuration's ConverterName reads it; the part's
// assembly attributes are not in the first commit. No file extension: an XLIFF:doc file comes in as XLIFF, and the XLIFF
// filter's detection hands it on by the filter name.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XliffDoc;

[assembly: Converter(XliffDocConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.XliffDoc.XliffDocConverter",
    SupportedFiles = "", IsBilingual = true, FilterConfigType = typeof(XliffDocConverterConfig))]
