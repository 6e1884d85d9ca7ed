// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames names the class); the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MXLIFF;

[assembly: Converter(MXLIFFConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.MXLIFF.MXLIFFConverter",
    SupportedFiles = "*.mxliff", IsBilingual = MXLIFFConverter.IsBilingualConst, FilterConfigType = typeof(MXLIFFConfiguration))]
