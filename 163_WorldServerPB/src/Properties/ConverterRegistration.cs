// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it, and a configuration's ConverterName reads it (DocConverterNames.WorldServerSdlXliff names the class); the
// part's assembly attributes are not in the first commit.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServerPB;

[assembly: Converter(WorldServerPBConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter",
    SupportedFiles = "*.wsxz;*.xlz", IsBilingual = WorldServerPBConverter.IsBilingualConst,
    FilterConfigType = typeof(WorldServerPBConverterConfiguration))]
