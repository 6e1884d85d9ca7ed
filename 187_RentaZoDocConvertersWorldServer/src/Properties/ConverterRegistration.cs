// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it (DocConverterNames.WorldServerXliff names the class); the
// part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer;

[assembly: Converter(WorldServerConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.WorldServer.WorldServerConverter",
    SupportedFiles = "*.wsxz;*.xlz", IsBilingual = WorldServerConverter.IsBilingualConst,
    FilterConfigType = typeof(WorldServerConverterConfiguration))]
