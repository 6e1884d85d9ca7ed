// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.TradosBilingualDocRtf names the class); the part's assembly attributes are not in the
// first commit. No file extension: a Trados bilingual RTF comes in as Word/RTF, and the Word filter's examination
// (MSWordConverter.tryTradosRtf) hands it on with this filter's configuration; the open dialog lists bilingual RTF apart.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.TradosBilingualRTF;

[assembly: Converter(BilingualRTFConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter",
    SupportedFiles = "", IsBilingual = BilingualRTFConverter.IsBilingualConst, FilterConfigType = typeof(BilingualRTFConverterConfiguration))]
