// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it; the part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;

[assembly: Converter(XLIFFConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.XLIFF.XLIFFConverter",
    SupportedFiles = "*.xlf;*.xlif;*.xliff;*.xlz;*.mqxlz", IsBilingual = XLIFFConverter.IsBilingualConst,
    FilterConfigType = typeof(XLIFFConverterConfiguration))]
