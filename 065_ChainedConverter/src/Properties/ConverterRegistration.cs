// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.Chained names the class; an export reads a chained document's configuration through
// it); the part's assembly attributes are not in the first commit. A chain is configured, not picked by file type: it
// lists no files and is not listed.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ChainedConverter;

[assembly: Converter(ChainedConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.ChainedConverter.ChainedConverter",
    SupportedFiles = "", NoListing = true, FilterConfigType = typeof(ChainedConverterConfiguration))]
