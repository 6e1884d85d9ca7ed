// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.XLIFF2 names the class), and a configuration's ConverterName reads it. No file extension:
// an XLIFF 2 file comes in as XLIFF, and the XLIFF filter's examination (193) hands 2.x files on by this class name.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF2;

[assembly: Converter(XLIFF2Converter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.XLIFF2.XLIFF2Converter",
    SupportedFiles = "", IsBilingual = XLIFF2Converter.IsBilingualConst, FilterConfigType = typeof(XLIFF2Configuration))]
