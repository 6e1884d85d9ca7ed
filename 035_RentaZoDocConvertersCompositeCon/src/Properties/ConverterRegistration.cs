// The filter's registration: DocumentConverterFactory (082) finds filters by this attribute on the RentaZo.DocConverters.*.dll
// files beside it (DocConverterNames.Composite names the class; 064's setting forms ask for it by that name); the part's
// assembly attributes are not in the first commit. A composite is configured, not picked by file type: it lists no files
// and is not listed.
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.CompositeConverter;

[assembly: Converter(CompositeConverter.ExtensionDescriptionConst, ClassName = "RentaZo.DocConverters.CompositeConverter.CompositeConverter",
    SupportedFiles = "", NoListing = true, FilterConfigType = typeof(CompositeConfiguration))]
